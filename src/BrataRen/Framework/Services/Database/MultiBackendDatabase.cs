using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.Framework.Services.Database
{
	public class MultiBackendDatabase : IDataStore, IWDataStore, IRDataStore, IProvider, IListenable<object>
	{
		#region fields

		/// <summary>
		/// Cache each value with its own type into its own list.
		/// The type of each value is used as the key of its dictionary,
		/// the key being the key specified and the object being what is passed into the store.
		/// </summary>
		Dictionary<Type, Dictionary<object,object>> _localDB;

		/// <summary>
		/// A list of backing stores, ordered from most to least important.
		/// </summary>
		List<IDataStore> _backEnds;

		/// <summary>
		/// The broadcaster that will be used to broadcast any messages, standard IListenable stuff.
		/// </summary>
		EventBroadcaster<object> _broadcaster = new EventBroadcaster<object>();
	
		#endregion
	
		#region initialization

		/// <summary>
		/// Initializes a new instance of the <see cref="BrataRen.Framework.Services.Database.MultiBackendDatabase"/> class.
		/// </summary>
		/// <param name="backEndDBs">Backing databases.</param>
		public MultiBackendDatabase (params IDataStore[] backEndDBs)
		{
			_localDB = new Dictionary<Type, Dictionary<object, object>> ();
			_localDB [typeof(int)] = new Dictionary<object, object> ();
			_localDB [typeof(long)] = new Dictionary<object, object> ();
			_localDB [typeof(float)] = new Dictionary<object, object> ();
			_localDB [typeof(string)] = new Dictionary<object, object> ();
			_localDB [typeof(bool)] = new Dictionary<object, object> ();

			_backEnds = new List<IDataStore> ();
			_backEnds.AddRange (backEndDBs);
		}

		/// <summary>
		/// Adds the database.
		/// </summary>
		/// <param name="toAdd">To add.</param>
		public void AddDatabase(IDataStore toAdd)
		{
			if(!_backEnds.Contains(toAdd))
			{
				_backEnds.Add(toAdd);
				SyncDatabases();
			}
		}

		/// <summary>
		/// Removes the database.
		/// </summary>
		/// <param name="toRemove">To remove.</param>
		public void RemoveDatabase(IDataStore toRemove)
		{
			if(_backEnds.Contains(toRemove))
			{
				_backEnds.Remove(toRemove);
				SyncDatabases();
			}
		}

		#endregion

		#region syncing
		/// <summary>
		/// Syncs the databases, continuously constructing the most up to date local DB.
		/// Pushes the objects, lowest priority first, and then re-prioritizes when complete.
		/// This is a very destructive method, and should be used sparingly.
		/// </summary>
		public void SyncDatabases ()
		{
			Debug.Log ("[MultiBackendDatabase] Syncing databases!");
			LocalToForeignSync (true);
			ForeignToLocalSync ();
		}

		/// <summary>
		/// Syncs the local DB information to the foreign backends.
		/// </summary>
		private void LocalToForeignSync (bool flush = false)
		{
			if(_localDB.Count>0)
			{
				foreach(IDataStore dataStore in _backEnds)
				{
					foreach(Type t in _localDB.Keys)
					{
						foreach(object k in _localDB[t].Keys)
						{
							if(t == typeof(int))
							{
								dataStore.SetInt(k,GetInt(k,0),false);
								continue;
							}
							if(t == typeof(float))
							{
								dataStore.SetFloat(k,GetFloat(k,0),false);
								continue;
							}
							if(t == typeof(long))
							{
								dataStore.SetLong(k,GetLong(k,0),false);
								continue;
							}
							if(t == typeof(bool))
							{
								dataStore.SetBool(k,GetBool(k,false),false);
								continue;
							}
							if(t == typeof(string))
							{
								dataStore.SetString(k,GetString(k,string.Empty),false);
								continue;
							}

							//set to the proper object based on TYPE 
							dataStore [k] = _localDB [t][k];
						}
					}
					if(flush)
					{
						dataStore.PersistData();
					}
				}
			}
		}

		/// <summary>
		/// Syncs the foreign backends to the local backend
		/// </summary>
		private void ForeignToLocalSync()
		{
			foreach(IDataStore dataStore in _backEnds)
			{
				foreach(object o in dataStore.GetKeys())
				{
					//set in local DB, triggering all events and updates
					if(dataStore [o,null]!=null)
					{
						this[o] = dataStore [o, null];
					}
				}
			}
		}
		#endregion

		#region utility

		/// <summary>
		/// Checks the type, registering a new entry via initialization of the list if none exists.
		/// </summary>
		/// <param name="typeToCheck">Type to check.</param>
		private void CheckType (Type typeToCheck)
		{
			if (!_localDB.ContainsKey (typeToCheck))
			{
				_localDB.Add (typeToCheck,new Dictionary<object, object> ());
			}
		}

		/// <summary>
		/// Gets the type for the key given, or NULL if no key found.
		/// </summary>
		/// <returns>The type for key.</returns>
		/// <param name="key">Key.</param>
		private Type GetTypeForKey (object key)
		{
			foreach(Type t in _localDB.Keys)
			{
				if ( _localDB [t].ContainsKey (key) )
				{
					return t;
				}
			}
			return null;
		}

		#endregion

		#region IProvider

		/// <summary>
		/// Awake interface from IProvider.
		/// Syncs the databases.
		/// </summary>
		public void Awake ()
		{
			SyncDatabases ();
		}

		/// <summary>
		/// Start interface from IProvider.
		/// Logs that the databases are ready.
		/// </summary>
		public void Start ()
		{
			Debug.Log ("[MultiBackendDatabase] Databases set up and ready!");
		}

		/// <summary>
		/// Destroy interface from IProvider.
		/// Syncs the databases.
		/// </summary>
		public void Destroy ()
		{
			SyncDatabases ();
		}
		#endregion

		#region IWDataStore

		/// <summary>
		/// Sets a float in dicts.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="valueToSet">Value to set.</param>
		/// <param name="flush">If set to <c>true</c> flush.</param>
		public void SetFloat (object key, float valueToSet, bool flush=false)
		{
			_localDB [typeof(float)] [key] = valueToSet;
			foreach (IDataStore bEnd in _backEnds)
			{
				bEnd.SetFloat (key, valueToSet, flush);
			}
			this.FireListeners (key, valueToSet);
		}

		/// <summary>
		/// Sets a long in dicts.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="valueToSet">Value to set.</param>
		/// <param name="flush">If set to <c>true</c> flush.</param>
		public void SetLong (object key, long valueToSet, bool flush=false)
		{
			_localDB [typeof(long)] [key] = valueToSet;
			foreach (IDataStore bEnd in _backEnds)
			{
				bEnd.SetLong (key, valueToSet, flush);
			}
			this.FireListeners (key, valueToSet);
		}

		/// <summary>
		/// Sets an int in dicts.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="valueToSet">Value to set.</param>
		/// <param name="flush">If set to <c>true</c> flush.</param>
		public void SetInt (object key, int valueToSet, bool flush=false)
		{
			_localDB [typeof(int)] [key] = valueToSet;
			foreach (IDataStore bEnd in _backEnds)
			{
				bEnd.SetInt (key, valueToSet, flush);
			}
			this.FireListeners (key, valueToSet);
		}

		/// <summary>
		/// Sets a string in dicts.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="valueToSet">Value to set.</param>
		/// <param name="flush">If set to <c>true</c> flush.</param>
		public void SetString (object key, string valueToSet, bool flush=false)
		{
			_localDB [typeof(string)] [key] = valueToSet;
			foreach (IDataStore bEnd in _backEnds)
			{
				bEnd.SetString (key, valueToSet, flush);
			}
			this.FireListeners (key, valueToSet);
		}

		/// <summary>
		/// Sets a bool in dicts.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="valueToSet">Value to set.</param>
		/// <param name="flush">If set to <c>true</c> flush.</param>
		public void SetBool (object key, bool valueToSet, bool flush=false)
		{
			_localDB [typeof(bool)] [key] = valueToSet;
			foreach (IDataStore bEnd in _backEnds)
			{
				bEnd.SetBool (key, valueToSet, flush);
			}
			this.FireListeners (key, valueToSet);
		}

		/// <summary>
		/// Remove the specified key and object across all dicts.
		/// </summary>
		/// <param name="key">Key.</param>
		public void Remove (object key)
		{
			foreach (Type t in _localDB.Keys)
			{
				_localDB [t].Remove (key);
			}
			foreach (IDataStore bEnd in _backEnds)
			{
				bEnd.Remove (key);
			}
		}

		/// <summary>
		/// Gets an array of all keys.
		/// </summary>
		/// <returns>The keys.</returns>
		public object[] GetKeys ()
		{
			int keyNum = 0;
			List<object> objs = new List<object> ();
			//get back each list by the type, and then get the length so we are able to size up the API return type.
			foreach (Type t in _localDB.Keys)
			{
				keyNum += _localDB [t].Keys.Count;
				objs.AddRange (_localDB [t].Keys);
			}

			object[] toRet = new object[keyNum];
			objs.CopyTo (toRet, 0);
			return toRet;
		}

		/// <summary>
		/// Persist any data changes in all back ends.
		/// </summary>
		public void PersistData ()
		{
			foreach (IDataStore bEnd in _backEnds)
			{
				bEnd.PersistData ();
			}
		}

		/// <summary>
		/// Deletes all the dicts, re-creating the INT, LONG, FLOAT, STRING, BOOL ones.
		/// </summary>
		public void DeleteAll ()
		{
			_localDB.Clear ();
			_localDB [typeof(int)] = new Dictionary<object,object> ();
			_localDB [typeof(long)] = new Dictionary<object,object> ();
			_localDB [typeof(float)] = new Dictionary<object,object> ();
			_localDB [typeof(string)] = new Dictionary<object,object> ();
			_localDB [typeof(bool)] = new Dictionary<object,object> ();
			foreach(IDataStore bEnd in _backEnds)
			{
				bEnd.DeleteAll ();
			}
		}

		/// <summary>
		/// Sets a value indexed object in the dict matching its type.
		/// </summary>
		/// <param name="key">The key, to be uses across all dictionaries.</param>
		public object this [object key]
		{
			set
			{
				Type valueType = value.GetType ();
				CheckType (valueType);
				//cache it
				_localDB [valueType] [key] = value;
				//tell back ends about it
				foreach (IDataStore bEnd in _backEnds)
				{
					bEnd [key] = value;
				}
				this.FireListeners (key, value);
			}
		}
		#endregion

		#region IDataStore

		/// <summary>
		/// Access an object, with a default value given.
		/// </summary>
		/// <param name="key">The key, to be uses across all dictionaries.</param>
		/// <param name="defaultValue">The value returned when the key is missing.</param>
		public object this [object key, object defaultValue]
		{
			get
			{
				Type keyType = GetTypeForKey (key);
				return keyType != null ? _localDB [keyType] [key] : defaultValue;
			}
		}

		/// <summary>
		/// Determines whether this instance has the specified key in any of the dicts.
		/// </summary>
		/// <returns><c>true</c> if this instance has key the specified key; otherwise, <c>false</c>.</returns>
		/// <param name="key">Key.</param>
		public bool HasKey (object key)
		{
			Type keyType = GetTypeForKey (key);
			return keyType != null && _localDB [keyType].ContainsKey (key);
		}

		/// <summary>
		/// Typecasts the key to a float in dicts.
		/// </summary>
		/// <returns>The float.</returns>
		/// <param name="key">Key.</param>
		/// <param name="def">Def.</param>
		public float GetFloat (object key, float def)
		{
			try
			{
				return float.Parse (_localDB [typeof(float)] [key].ToString ());
			} catch
			{
				return def;
			}
		}

		/// <summary>
		/// Typecasts the key to a long in dicts.
		/// </summary>
		/// <returns>The long.</returns>
		/// <param name="key">Key.</param>
		/// <param name="def">Def.</param>
		public long GetLong (object key, long def)
		{
			try
			{
				return long.Parse (_localDB [typeof(long)] [key].ToString ());
			} catch
			{
				return def;
			}
		}

		/// <summary>
		/// Typecasts the key to an int in dicts.
		/// </summary>
		/// <returns>The int.</returns>
		/// <param name="key">Key.</param>
		/// <param name="def">Def.</param>
		public int GetInt (object key, int def)
		{
			try
			{
				return int.Parse (_localDB [typeof(int)] [key].ToString ());
			} catch
			{
				return def;
			}
		}

		/// <summary>
		/// Typecasts the key to a string in dicts.
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="key">Key.</param>
		/// <param name="def">Def.</param>
		public string GetString (object key, string def)
		{
			try
			{
				return _localDB [typeof(string)] [key].ToString ();
			} catch
			{
				return def;
			}
		}

		/// <summary>
		/// Typecasts the key to a bool in dicts.
		/// </summary>
		/// <returns><c>true</c>, if bool was gotten, <c>false</c> otherwise.</returns>
		/// <param name="key">Key.</param>
		/// <param name="def">Def.</param>
		public bool GetBool (object key, bool def)
		{
			try
			{
				return bool.Parse (_localDB [typeof(bool)] [key].ToString ());
			} catch
			{
				return def;
			}
		}

		#endregion

		#region IListenable`object`
		public EventBroadcaster<object> Broadcaster
		{
			get
			{
				return _broadcaster;
			}
		}
		#endregion
	}
}
