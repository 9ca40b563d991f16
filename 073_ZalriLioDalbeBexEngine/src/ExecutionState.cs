/// <summary>
/// Holds the state of one run: an execution block that starts null and can be replaced, and
/// separate error and warning collections. The two collections are created once and cannot be
/// swapped out.
/// </summary>
internal sealed class ExecutionState
{
	private ZalriLio.SQL.Shared.ExecutionBlock duz;
	private ZalriLio.DalbeBex.Engine.Messages dva;
	private ZalriLio.DalbeBex.Engine.Messages dvb;
	internal ExecutionState()
	{
		this.duz = null;
		this.dva = new ZalriLio.DalbeBex.Engine.Messages();
		this.dvb = new ZalriLio.DalbeBex.Engine.Messages();
	}
	internal ZalriLio.SQL.Shared.ExecutionBlock Block
	{
		get
		{
			return this.duz;
		}
		set
		{
			this.duz = value;
		}
	}
	internal ZalriLio.DalbeBex.Engine.Messages Errors
	{
		get
		{
			return this.dva;
		}
	}
	internal ZalriLio.DalbeBex.Engine.Messages Warnings
	{
		get
		{
			return this.dvb;
		}
	}
}
