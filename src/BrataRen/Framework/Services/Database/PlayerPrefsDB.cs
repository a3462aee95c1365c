using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace BrataRen.Framework.Services.Database
{
	/// <summary>
	/// A data store on PlayerPrefs. PlayerPrefs holds only int, float and string, so longs are kept as strings,
	/// bools as ints and other objects as JSON, and each key's type and its value's type are kept in an index
	/// of keys, itself saved in PlayerPrefs as JSON. Keys are stored by their ToString(), after the prefix,
	/// and come back as the type they were stored with.
	/// </summary>
	public class PlayerPrefsDB : IDataStore
	{
		#region fields

		const string INDEX_KEY = "PlayerPrefsDB.keys";
		const string INT = "int";
		const string LONG = "long";
		const string FLOAT = "float";
		const string BOOL = "bool";
		const string STRING = "string";

		/// <summary>
		/// When set, every write persists at once, as if flush were passed.
		/// </summary>
		bool _alwaysFlush;

		/// <summary>
		/// Put before every key in PlayerPrefs.
		/// </summary>
		string _prefix;

		/// <summary>
		/// Each key held, by its text, with the type of the key and the type of its value.
		/// </summary>
		Dictionary<string, string[]> _types;

		#endregion

		#region initialization

		/// <summary>
		/// Initializes a new instance of the <see cref="BrataRen.Framework.Services.Database.PlayerPrefsDB"/> class,
		/// reading back the index of keys saved before.
		/// </summary>
		/// <param name="alwaysFlush">If set to <c>true</c> every write persists at once.</param>
		/// <param name="prefix">Put before every key in PlayerPrefs.</param>
		public PlayerPrefsDB (bool alwaysFlush, string prefix)
		{
			_alwaysFlush = alwaysFlush;
			_prefix = prefix;
			_types = JsonConvert.DeserializeObject<Dictionary<string, string[]>> (PlayerPrefs.GetString (_prefix + INDEX_KEY, "{}"));
		}

		#endregion

		#region utility

		string PrefsKey (object key)
		{
			return _prefix + key;
		}

		/// <summary>
		/// A type's name with its assembly's, as Type.GetType finds it.
		/// </summary>
		static string TypeName (Type type)
		{
			return type.FullName + ", " + type.Assembly.GetName ().Name;
		}

		/// <summary>
		/// Records the key with its type and its value's type, and persists when asked.
		/// </summary>
		void Written (object key, string type, bool flush)
		{
			_types [key.ToString ()] = new [] { TypeName (key.GetType ()), type };
			PlayerPrefs.SetString (_prefix + INDEX_KEY, JsonConvert.SerializeObject (_types));
			if (flush || _alwaysFlush)
			{
				PersistData ();
			}
		}

		#endregion

		#region IWDataStore

		public void SetFloat (object key, float valueToSet, bool flush=false)
		{
			PlayerPrefs.SetFloat (PrefsKey (key), valueToSet);
			Written (key, FLOAT, flush);
		}

		public void SetLong (object key, long valueToSet, bool flush=false)
		{
			PlayerPrefs.SetString (PrefsKey (key), valueToSet.ToString ());
			Written (key, LONG, flush);
		}

		public void SetInt (object key, int valueToSet, bool flush=false)
		{
			PlayerPrefs.SetInt (PrefsKey (key), valueToSet);
			Written (key, INT, flush);
		}

		public void SetString (object key, string valueToSet, bool flush=false)
		{
			PlayerPrefs.SetString (PrefsKey (key), valueToSet);
			Written (key, STRING, flush);
		}

		public void SetBool (object key, bool valueToSet, bool flush=false)
		{
			PlayerPrefs.SetInt (PrefsKey (key), valueToSet ? 1 : 0);
			Written (key, BOOL, flush);
		}

		public void Remove (object key)
		{
			if (_types.Remove (key.ToString ()))
			{
				PlayerPrefs.DeleteKey (PrefsKey (key));
				PlayerPrefs.SetString (_prefix + INDEX_KEY, JsonConvert.SerializeObject (_types));
			}
		}

		/// <summary>
		/// Saves PlayerPrefs.
		/// </summary>
		public void PersistData ()
		{
			PlayerPrefs.Save ();
		}

		/// <summary>
		/// Deletes this store's keys and its index, leaving other PlayerPrefs alone.
		/// </summary>
		public void DeleteAll ()
		{
			foreach (string key in _types.Keys)
			{
				PlayerPrefs.DeleteKey (_prefix + key);
			}
			_types.Clear ();
			PlayerPrefs.DeleteKey (_prefix + INDEX_KEY);
		}

		/// <summary>
		/// Sets an int, long, float, bool or string by its type, and any other object as JSON.
		/// </summary>
		public object this [object key]
		{
			set
			{
				switch (value)
				{
					case int i: SetInt (key, i); break;
					case long l: SetLong (key, l); break;
					case float f: SetFloat (key, f); break;
					case bool b: SetBool (key, b); break;
					case string s: SetString (key, s); break;
					default:
						PlayerPrefs.SetString (PrefsKey (key), JsonConvert.SerializeObject (value));
						Written (key, TypeName (value.GetType ()), false);
						break;
				}
			}
		}

		#endregion

		#region IRDataStore

		/// <summary>
		/// Gets the value with the type it was stored with, or the default value when the key is missing.
		/// </summary>
		public object this [object key, object defaultValue]
		{
			get
			{
				string[] types;
				if (!_types.TryGetValue (key.ToString (), out types))
				{
					return defaultValue;
				}
				switch (types [1])
				{
					case INT: return PlayerPrefs.GetInt (PrefsKey (key));
					case LONG: return long.Parse (PlayerPrefs.GetString (PrefsKey (key)));
					case FLOAT: return PlayerPrefs.GetFloat (PrefsKey (key));
					case BOOL: return PlayerPrefs.GetInt (PrefsKey (key)) == 1;
					case STRING: return PlayerPrefs.GetString (PrefsKey (key));
					default: return JsonConvert.DeserializeObject (PlayerPrefs.GetString (PrefsKey (key)), Type.GetType (types [1]));
				}
			}
		}

		/// <summary>
		/// Gets every key held, each as the type it was stored with.
		/// </summary>
		public object[] GetKeys ()
		{
			List<object> keys = new List<object> ();
			foreach (KeyValuePair<string, string[]> entry in _types)
			{
				Type keyType = Type.GetType (entry.Value [0]);
				keys.Add (keyType.IsEnum ? Enum.Parse (keyType, entry.Key) : Convert.ChangeType (entry.Key, keyType));
			}
			return keys.ToArray ();
		}

		public long GetLong (object key, long def)
		{
			return this [key, null] is long value ? value : def;
		}

		public bool GetBool (object key, bool def)
		{
			return this [key, null] is bool value ? value : def;
		}

		#endregion

		#region IListenable`object`
		/// <summary>
		/// Nothing listens to this store itself: MultiBackendDatabase tells its own listeners.
		/// </summary>
		public EventBroadcaster<object> Broadcaster { get; } = new EventBroadcaster<object> ();
		#endregion
	}
}
