namespace BrataRen.Framework.Services.Database
{
	/// <summary>
	/// The writes of a data store. A write with flush set persists the data at once.
	/// </summary>
	public interface IWDataStore
	{
		/// <summary>
		/// Sets a value under the key, kept with its own type.
		/// </summary>
		object this [object key] { set; }

		void SetFloat (object key, float valueToSet, bool flush = false);

		void SetLong (object key, long valueToSet, bool flush = false);

		void SetInt (object key, int valueToSet, bool flush = false);

		void SetString (object key, string valueToSet, bool flush = false);

		void SetBool (object key, bool valueToSet, bool flush = false);

		void Remove (object key);

		/// <summary>
		/// Writes any changes to lasting storage.
		/// </summary>
		void PersistData ();

		void DeleteAll ();
	}
}
