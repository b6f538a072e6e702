/*
 * Persists game state with the ES2 library. Save writes one tagged file holding the active scene
 * name, a description, a UTC save time, each PFUniqueId's own data and the set of their Guids, and
 * can store a PNG screenshot beside it. Load reads that Guid set back, and only live objects whose
 * Guid is in it read from the same stream. A "gamesettings" file holds per-key game parameters,
 * which the Fungus flowchart helpers fill and read. A "readtext" file holds the set of text
 * identifiers marked as read. IsSaving and IsLoading stop Save and Load from running inside each
 * other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZalnoFen;
using UnityEngine;
using Fungus;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

namespace ZalnoFen.Serialization
{
	/// <summary>
	/// Because of ExecuteInEditMode, Awake and OnDestroy also run in the editor, so Instance gets
	/// registered there too.
	/// </summary>
	[ExecuteInEditMode]
	public class SaveDepot : MonoBehaviour
	{
		private static	SaveDepot	instance;

		public static	SaveDepot	Instance
		{
			get
			{
				// When no instance is registered, the getter falls back to the first SaveDepot
				// found in the loaded scenes and caches it. It returns null when there is none.
				return	instance != null ? instance : instance = FindObjectOfType<SaveDepot>();
			}
			private set
			{
				instance	= value;
			}
		}

		public bool IsSaving
		{
			get;
			private set;
		}
		public bool IsLoading
		{
			get;
			private set;
		}

		//ways of saving:
		public enum SaveMode
		{
			File,
			Memory
		}

		protected virtual void Awake()
		{
			// The most recently awakened SaveDepot replaces any earlier one.
			Instance	= this;
		}
		protected virtual void OnDestroy()
		{
			// The field is cleared only when this object is the registered one, so destroying a
			// duplicate doesn't orphan the active depot.
			if (Instance == this)
			{
				Instance	= null;
			}
		}

		/// <summary>
		/// When this is null or empty, GetFullFilename returns bare names such as "slot1.pts" and
		/// ES2 resolves them itself.
		/// </summary>
		public	string	FullPathToSaves			{get;set;}

		public void Initialize(string basepath = null)
		{
			Debug.Log("SaveDepot#Initialize!");
			// Initialization happens once. Later calls log a warning and change nothing.
			if (initialized == true)
			{
				Debug.LogWarning("Attempted to initialize SaveDepot twice; failing!");
				return;
			}
			// In the editor the basepath argument is ignored, and FullPathToSaves keeps its
			// current value.
			if (Application.isEditor == false)
			{
				Debug.Log("Initializing SaveDepot with basePath: " +basepath);
				FullPathToSaves	= basepath;
			}
			else
			{
				Debug.Log("Won't set basepath in editor: " +basepath);
			}

			var settings = GetSettingsFor(SaveMode.File);
			var fn = GetFullFilename(ReadTextFilename, "pts");
			// With no read-text file, readTextIds stays the empty set created with the field.
			if (ES2.Exists(fn, settings))
			{
				readTextIds	= ES2.LoadHashSet<string>(fn);
			}

			initialized	= true;
		}

		public bool TextWasRead(string identifier)
		{
			return readTextIds.Contains(identifier);
		}
		public void MarkTextAsRead(string identifier)
		{
			// The dirty flag is set only for a new identifier, so repeated marks cause no extra
			// write. The set is written at the end of the next Save.
			if (readTextIds.Contains(identifier) == false)
			{
				readTextIds.Add(identifier);
				readTextDirty	= true;
			}
		}

		public bool HasSave(string saveName, SaveMode mode = SaveMode.File)
		{
			var settings	= GetSettingsFor(mode);
			var fn			= GetFullFilename(saveName);
			return	ES2.Exists(fn, settings);
		}

		//returns false if no such save could be found
		public bool	Delete(string saveName, SaveMode mode = SaveMode.File)
		{
			// A missing save returns false before anything is deleted, screenshot included.
			if (HasSave(saveName, mode) == false)
			{
				return	false;
			}

			var settings	= GetSettingsFor(mode);
			var fn			= GetFullFilename(saveName);
			ES2.Delete(fn, settings);

			//for now always save to disk:
			if (HasScreenshot(saveName))
			{
				ES2.Delete(GetFullFilename(saveName, "png"));
			}
			return	true;
		}

		public void Save(string saveName, SaveMode mode = SaveMode.File, bool takeScreenshot = true, string appendDescription = "", Texture2D screenshotOverride = null )
		{
			// Saving is refused while a Load is running, because both work on the same PFUniqueId
			// objects.
			if (IsLoading == true)
			{
				Debug.LogWarning("Refusing to save the game during load!!");
				return;
			}

			IsSaving				= true;
			try
			{
				var settings			= GetSettingsFor(mode);
				var fn					= GetFullFilename(saveName);

				var shot	= screenshotOverride;
				// An override texture wins. Otherwise a capture is taken only when takeScreenshot
				// is true and a UICameraBehaviour instance exists.
				if (screenshotOverride == null)
				{
					if (takeScreenshot == true && UICameraBehaviour.Instance)
					{
						shot	= UICameraBehaviour.Instance.GetScreenshot();
					}
				}

				using (var writer = ES2Writer.Create(fn, settings))
				{
					var	description	= string.Empty;
					// Without a GameScene, no scene name is written, so GetScenePath later returns
					// null.
					if (GameScene.Instance)
					{
						writer.Write(
							GameScene.Instance.gameObject.scene.name,
							ScenePathKey
							);

						description	= GameScene.Instance.GetDescription();
					}


					description	+= appendDescription;
					// The description tag is left out when the combined text is empty. For
					// example, no GameScene plus an appendDescription of "" gives no tag, and
					// GetDescription then returns null.
					if (string.IsNullOrEmpty(description) == false)
					{
						writer.Write(
							description,
							DescriptionKey
							);
					}

					//write save time:
					writer.Write(
						DateTime.UtcNow,
						SaveTimeKey
						);

					//write ids of the game objects that were part of this save:
					var ids	= new HashSet<string>();
					// Every registered object writes its own data into the shared writer. Its Guid
					// goes into the set that Load uses to pick which objects to restore.
					foreach (var p in PFUniqueId.UniqueIds)
					{
						p.Write(writer);
						ids.Add(p.Guid);
					}

					writer.Write(ids, WrittenIdsKey);

					writer.Save(false);
				}

				// The screenshot is written after the writer is disposed, as its own "png" file
				// next to the save.
				if (shot)
				{
					ES2.SaveImage(shot, GetFullFilename(saveName, "png"));
				}

				// The read-text set is flushed as part of every successful save.
				SaveReadTextIfNeeded();
			}
			finally
			{
				// Runs even when writing throws, so a failed save doesn't block later loads.
				IsSaving	= false;
			}
		}

		#region Load Times

		public string GetDescription(string saveName)
		{
			// This check and the reader both use the file location only, so saves made with
			// SaveMode.Memory are not seen here.
			if (HasSave(saveName) == false)
			{
				return	null;
			}

			string ret	= null;

			var fn		= GetFullFilename(saveName);
			var settings	= new ES2Settings(ES2Settings.SaveLocation.File);
			using (var reader = ES2Reader.Create(fn, settings))
			{
				if (reader.TagExists(DescriptionKey) == true)
				{
					ret	= reader.Read<string>(DescriptionKey);
				}
			}

			return	ret;
		}

		//save time is stored in UTC
		public DateTime?	GetSaveTimeUtc(string saveName)
		{
			// Returns null both when the save is missing and when it lacks a time tag.
			if (HasSave(saveName) == false)
			{
				return	null;
			}

			DateTime?	ret = null;

			var fn		= GetFullFilename(saveName);
			var settings	= new ES2Settings(ES2Settings.SaveLocation.File);
			using (var reader = ES2Reader.Create(fn, settings))
			{
				if (reader.TagExists(SaveTimeKey) == true)
				{
					ret	= reader.Read<DateTime>(SaveTimeKey);
				}
			}

			return	ret;
		}

		#endregion


		//this returnes the scene that was active when this save game was stored.
		public string	GetScenePath(string saveName)
		{
			// Returns the scene name written by Save, or null if there is no save or no tag.
			if (HasSave(saveName) == false)
			{
				return	null;
			}

			string ret	= null;

			var fn		= GetFullFilename(saveName);
			var settings	= new ES2Settings(ES2Settings.SaveLocation.File);
			using (var reader = ES2Reader.Create(fn, settings))
			{
				if (reader.TagExists(ScenePathKey))
				{
					ret	= reader.Read<string>(ScenePathKey);
				}
			}

			return	ret;
		}

		public bool	HasScreenshot(string saveName)
		{
			return	ES2.Exists(GetFullFilename(saveName, "png"), new ES2Settings(ES2Settings.SaveLocation.File));
		}

		//returns null if none could be found
		public Texture2D	LoadScreenshot(string saveName)
		{
			if (HasScreenshot(saveName) == false)
			{
				return	null;
			}

			var fn		= GetFullFilename(saveName, "png");
			return	ES2.LoadImage(fn);
		}

		//returns null if either no screenshot could be found or it couldn't be turned into a sprite
		public	Sprite	LoadScreenshotAsSprite(string saveName)
		{
			var	tex	= LoadScreenshot(saveName);
			if (!tex)
			{
				return	null;
			}

			var rect	= new Rect(0, 0, tex.width, tex.height);
			// Creates a sprite with a centred pivot at 100 pixels per unit. A 1920x1080 screenshot
			// becomes 19.2 by 10.8 world units.
			return	Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f), 100.0f);
		}


		public void Load( string saveName, SaveMode mode = SaveMode.File )
		{
			// Loading is refused mid-save. A missing save returns without touching IsLoading.
			if (IsSaving == true)
			{
				Debug.LogWarning("Refusing to load the game during save!!");
				return;
			}

			if (HasSave(saveName, mode) == false)
			{
				return;
			}
			IsLoading	= true;
			try
			{
				var settings = GetSettingsFor(mode);
				var fn		= GetFullFilename(saveName);

				using (var reader = ES2Reader.Create(fn, settings))
				{
					//read ids that were part of the save game:
					var ids	= reader.ReadHashSet<string>(WrittenIdsKey);

					//read each game object carrying any of those ids:
					var enm	= PFUniqueId.UniqueIds;
					// Iterates over a copy, so objects that register or unregister during a Read
					// don't disturb the loop.
					var arr	= new PFUniqueId[enm.Count];
					enm.CopyTo(arr, 0);
					foreach (var g in arr)
					{
						// Objects whose Guid wasn't written in this save keep their current state.
						if (ids.Contains(g.Guid) == true)
						{
							g.Read(reader);
						}
					}
				}
			}
			finally
			{
				IsLoading	= false;
			}
		}

		#region Game Parameters

		public	const	string	GameParamFilename	= "gamesettings";
		public	const	string	ReadTextFilename	= "readtext";

		/// <summary>
		/// Each key becomes its own tag inside gamesettings.pts through the "?tag=" suffix. The
		/// value is written to disk at once.
		/// </summary>
		public	void	SetGameParameter<T>(string key, T value)
		{
			//grab file name and open settings
			var settings		= new ES2Settings(ES2Settings.SaveLocation.File);
			var fn				= GetFullFilename(GameParamFilename);

			//write value:
			ES2.Save(value, fn +"?tag=" +key, settings);
		}

		public	T	GetGameParameter<T>(string key, T def = default(T))
		{
			var settings		= new ES2Settings(ES2Settings.SaveLocation.File);
			var fn				= GetFullFilename(GameParamFilename) +"?tag=" +key;
			var ret	= def;
			// When the tag is missing, def is returned unchanged.
			if (ES2.Exists(fn, settings))
			{
				ret	= ES2.Load<T>(fn, settings);
			}
			return	ret;
		}

		public	List<T>	GetGameParameterList<T>(string key)
		{
			var settings		= new ES2Settings(ES2Settings.SaveLocation.File);
			var fn				= GetFullFilename(GameParamFilename) +"?tag=" +key;
			List<T>	ret;
			// A missing key yields a new empty list rather than null.
			if (ES2.Exists(fn, settings))
			{
				ret	= ES2.LoadList<T>(fn, settings);
			}
			else
			{
				ret = new List<T>();
			}

			return	ret;
		}
		//why are these necessary? because in fungus they are normal floats...
		public	int	GetGameParameterInt(string key, int def)
		{
			return GetGameParameter<int>(key, def);
		}

		public	float	GetGameParameterFloat(string key, float def)
		{
			return GetGameParameter<float>(key, def);
		}

		public	bool	GetGameParameterBool(string key, bool def = false)
		{
			return GetGameParameter<bool>(key, def);
		}

		#endregion

		/// <summary>
		/// The known-saves list is stored as a game parameter under this key.
		/// </summary>
		const	string	KnownSavesKey	= "ZALNOFEN_knownsaves";
		const	string	SaveTimeKey		= "ZALNOFEN_savetime";
		const	string	DescriptionKey	= "ZALNOFEN_description";
		const	string	ScenePathKey	= "ZALNOFEN_scene_path";
		const	string	WrittenIdsKey	= "ZALNOFEN_written_ids";

		List<string>	knownSaves;
		bool			initialized;
		bool			readTextDirty;
		HashSet<string>	readTextIds		= new HashSet<string>();

		void WriteKnownSaves()
		{
			SetGameParameter(KnownSavesKey, knownSaves);
		}

		//used for both loading and storing (on file / memory)
		string	GetFullFilename(string shortName, string extension = "pts")
		{
			// For example, "slot1" with FullPathToSaves "/saves" gives "/saves/slot1.pts", and
			// with no path it gives "slot1.pts".
			var	ret	= shortName +"." +extension;
			if (string.IsNullOrEmpty(FullPathToSaves) == false)
			{
				ret	= Path.Combine(FullPathToSaves, ret);
			}
			return	ret;
		}

		ES2Settings		GetSettingsFor(SaveMode mode)
		{
			// SaveMode.File maps to the file location, and SaveMode.Memory maps to PlayerPrefs.
			return	new ES2Settings((mode == SaveMode.File) ? ES2Settings.SaveLocation.File : ES2Settings.SaveLocation.PlayerPrefs);
		}

		#region ReadText

		void	SaveReadTextIfNeeded()
		{
			// Skips the write when nothing has been marked since the last flush.
			if (readTextDirty == false)
			{
				return;
			}

			var settings = GetSettingsFor(SaveMode.File);
			var fn		 = GetFullFilename(ReadTextFilename, "pts");
			ES2.Save(readTextIds, fn, settings);
			readTextDirty	= false;
		}

		#endregion

		#region Save Game Variables

		/// <summary>
		/// Writes each float, int, string and bool variable on the flowchart as a game parameter
		/// under its Key. When onlyPublic is true, only Public-scope variables are written.
		/// Variables of different types that share a Key overwrite each other's tag.
		/// </summary>
		public	void	SaveAllVariablesToGame(Flowchart flowchart, bool onlyPublic)
		{
			//float
			{
				var arr	= flowchart.GetComponents<FloatVariable>();
				foreach (var v in arr)
				{
					if (onlyPublic == false || v.Scope == VariableScope.Public)
					{
						SetGameParameter(v.Key, v.Value);
					}
				}
			}
			//int
			{
				var arr	= flowchart.GetComponents<IntegerVariable>();
				foreach (var v in arr)
				{
					if (onlyPublic == false || v.Scope == VariableScope.Public)
					{
						SetGameParameter(v.Key, v.Value);
					}
				}
			}
			//string
			{
				var arr	= flowchart.GetComponents<StringVariable>();
				foreach (var v in arr)
				{
					if (onlyPublic == false || v.Scope == VariableScope.Public)
					{
						SetGameParameter(v.Key, v.Value);
					}
				}
			}
			//bool
			{
				var arr	= flowchart.GetComponents<BooleanVariable>();
				foreach (var v in arr)
				{
					if (onlyPublic == false || v.Scope == VariableScope.Public)
					{
						SetGameParameter(v.Key, v.Value);
					}
				}
			}

		}

		/// <summary>
		/// Mirrors SaveAllVariablesToGame. A key with no stored tag resets the variable to 0, 0,
		/// null or false rather than leaving its current value.
		/// </summary>
		public void LoadAllVariablesFromGame(Flowchart flowchart, bool onlyPublic)
		{
			//float
			{
				var arr	= flowchart.GetComponents<FloatVariable>();
				foreach (var v in arr)
				{
					if (onlyPublic == false || v.Scope == VariableScope.Public)
					{
						v.Value	= GetGameParameter(v.Key, 0.00f);
					}
				}
			}
			//int
			{
				var arr	= flowchart.GetComponents<IntegerVariable>();
				foreach (var v in arr)
				{
					if (onlyPublic == false || v.Scope == VariableScope.Public)
					{
						v.Value	= GetGameParameter(v.Key, 0);
					}
				}
			}
			//string
			{
				var arr	= flowchart.GetComponents<StringVariable>();
				foreach (var v in arr)
				{
					if (onlyPublic == false || v.Scope == VariableScope.Public)
					{
						v.Value	= GetGameParameter<string>(v.Key, null);
					}
				}
			}
			//bool
			{
				var arr	= flowchart.GetComponents<BooleanVariable>();
				foreach (var v in arr)
				{
					if (onlyPublic == false || v.Scope == VariableScope.Public)
					{
						v.Value	= GetGameParameter<bool>(v.Key, false);
					}
				}
			}

		}
		#endregion
	}
}
