namespace BrataRen.Framework.Services.Database
{
	/// <summary>
	/// The reads of a data store.
	/// </summary>
	public interface IRDataStore
	{
		/// <summary>
		/// Gets the value stored under the key, with its own type, or the default when the key is missing.
		/// </summary>
		object this [object key, object defaultValue] { get; }

		/// <summary>
		/// Gets every key held.
		/// </summary>
		object[] GetKeys ();

		long GetLong (object key, long def);

		bool GetBool (object key, bool def);
	}
}
