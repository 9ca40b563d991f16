using System;
using System.Collections;
using System.Text;
using ZalriLio.LogRescue.Scripting;

/// <summary>
/// Base class for array lists that only accept elements of a particular type and that can be made
/// read-only once they have been filled.
/// </summary>
internal abstract class TypedArrayList : ArrayList
{
    private bool _isConstructing;
    private bool _typeTested;

    public TypedArrayList(ICollection backupData)
        : base(backupData)
    {
    }

    protected void MakeReadOnly()
    {
        this._isConstructing = true;
    }

    protected void ThrowIfReadOnly()
    {
        if (_isConstructing)
            throw new InvalidOperationException(Messages.GetString("ERR_CANNOTMODIFY"));
    }

    protected void ThrowNotSupported()
    {
        throw new InvalidOperationException(Messages.GetString("ERR_UNSUPPORTED"));
    }

    /// <summary>
    /// Mutator which ensures that caller could not add any elements of the wrong type.  The method
    /// only bothers to run the test once, so caller should be careful not to conceal data coruption
    /// errors by invoking backing store directly afterwards.
    /// </summary>
    /// <param name="c">Array of column definitions to add</param>
    private void TestType(ICollection c)
    {
        if (this._typeTested)
            return;

        CheckTypes(c);
        this._typeTested = true;
    }

    private void CheckTypes(ICollection c)
    {
        foreach (object o in c)
            CheckType(o);
    }

    /// <summary>
    /// Method which checks that an arbitrary argument can actually be added to this kind of collection
    /// </summary>
    /// <param name="value">Object to check</param>
    protected abstract void CheckType(object value);

    //
    //  overrides of ArrayList methods
    //

    public override int Add(object value)
    {
        ThrowIfReadOnly();
        CheckType(value);
        return base.Add(value);
    }

    public override void AddRange(ICollection c)
    {
        ThrowIfReadOnly();
        TestType(c);
        base.AddRange(c);
    }

    public override void Clear()
    {
        ThrowNotSupported();
    }

    public override void Insert(int index, object value)
    {
        ThrowIfReadOnly();
        CheckType(value);
        base.Insert(index, value);
    }

    public override void InsertRange(int index, ICollection c)
    {
        ThrowIfReadOnly();
        TestType(c);
        base.InsertRange(index, c);
    }

    public override void Remove(object obj)
    {
        ThrowNotSupported();
    }

    public override void RemoveAt(int index)
    {
        ThrowNotSupported();
    }

    public override void RemoveRange(int index, int count)
    {
        ThrowNotSupported();
    }

    public override void Reverse()
    {
        ThrowNotSupported();
    }

    public override void Reverse(int index, int count)
    {
        ThrowNotSupported();
    }

    public override void SetRange(int index, ICollection c)
    {
        ThrowNotSupported();
    }

    public override void Sort()
    {
        ThrowNotSupported();
    }

    public override void Sort(IComparer comparer)
    {
        ThrowNotSupported();
    }

    public override void Sort(int index, int count, IComparer comparer)
    {
        ThrowNotSupported();
    }

    public override object this[int index]
    {
        get
        {
            return base[index];
        }
        set
        {
            ThrowNotSupported();
        }
    }
}
