/*
 * Abstracts reading and writing named string values in the current-user and local-machine registry
 * hives.
 */
namespace ZalriLio.Usage.Client.DefaultProviders
{
	internal interface IRegistryProvider
	{
		string GetValueCurrentUser(string name);

		string GetValueLocalMachine(string name);

		void SetValueCurrentUser(string name, string value);

		void SetValueLocalMachine(string name, string value);
	}
}
