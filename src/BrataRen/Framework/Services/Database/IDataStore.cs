namespace BrataRen.Framework.Services.Database
{
	/// <summary>
	/// A data store that can be read, written and listened to for changes, keyed by the key changed.
	/// </summary>
	public interface IDataStore : IRDataStore, IWDataStore, IListenable<object>
	{
	}
}
