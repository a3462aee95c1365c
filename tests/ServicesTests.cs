/*
 * Tests the game's service layer in-process: the database, audio effects, the analytics client and
 * the attribution adapter. Each test gets its own temporary directory as the persistent data path,
 * a reset host, and console output captured in a writer so assertions can search logged lines. The
 * database tests write values, end the session with Host.Quit or Destroy, call Host.Reset, then
 * read the values back as a restart would.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BrataRen.Framework.Services.Database;
using com.adjust.sdk;
using UnityEngine;
using Xunit;

/// <summary>The service framework, the analytics client and the attribution adapter, in this process.</summary>
public class ServicesTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own directory, and Dispose
    /// deletes it recursively.
    /// </summary>
    readonly string data = Directory.CreateTempSubdirectory("box-services").FullName;
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Holds the original console writer so Dispose can put it back after the redirect in the
    /// constructor.
    /// </summary>
    readonly TextWriter console = Console.Out;

    public ServicesTests()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        Host.Reset();
        // Everything printed after this point lands in log, which the audio and analytics tests
        // search.
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Host.Reset();
        Console.SetOut(console);
        Directory.Delete(data, true);
    }

    /// <summary>
    /// Creates one PlayerPrefsDB with an empty prefix and calls Awake before it is used; calling
    /// this again after Host.Reset shows what the earlier instance persisted.
    /// </summary>
    static MultiBackendDatabase NewDatabase()
    {
        var db = new MultiBackendDatabase(new PlayerPrefsDB(false, string.Empty));
        db.Awake();
        return db;
    }

    [Fact]
    public void DatabaseValuesObjectsAndEnumKeysComeBackTypedAfterARestartAndListenersHearEachChange()
    {
        GameServices.Initialize();
        var db = (MultiBackendDatabase)GameServices.GetDB();
        var heard = new List<string>();
        // Only "level" and "pos" have listeners, so the expected list holds just three entries:
        // both sets of level and the Vector3 write; reminder, volume, name and SFX are not heard.
        db.AddListener("level", (key, value) => heard.Add(key + "=" + value));
        db.AddListener("pos", (key, value) => heard.Add(key + "=" + value));
        db.SetInt("level", 3);
        db.SetLong("reminder", 1L << 40);
        db.SetFloat("volume", 0.5f);
        db.SetString("name", "box");
        db.SetInt("level", 4);
        db["pos"] = new Vector3(1, 2, 3);
        db.SetBool(SettingsType.SFX, false);
        Assert.Equal(new[] { "level=3", "level=4", "pos=(1, 2, 3)" }, heard);
        db.AddDatabase(new PlayerPrefsDB(false, "copy."));
        Host.Quit();

        // Resetting and initializing again acts as a restart, so every assertion below must be
        // satisfied from persisted data with typed values intact.
        Host.Reset();
        GameServices.Initialize();
        var again = (MultiBackendDatabase)GameServices.GetDB();
        Assert.Equal(4, again.GetInt("level", 0));
        Assert.Equal(1L << 40, again.GetLong("reminder", 0));
        Assert.Equal(0.5f, again.GetFloat("volume", 0));
        Assert.Equal("box", again.GetString("name", null));
        Assert.Equal(new Vector3(1, 2, 3), again["pos", null]);
        Assert.False(again.GetBool(SettingsType.SFX, true));
        Assert.Contains(SettingsType.SFX, again.GetKeys());
        // SFX was saved as false before the restart, so the push effect must not appear in the
        // log.
        GameServices.GetAudio().PlayEffect(Effect.PUSH);
        Assert.DoesNotContain("Audio/push volume", log.ToString());
    }

    [Fact]
    public void RemovedKeysAndDeletedStoresStayGoneAfterARestart()
    {
        MultiBackendDatabase db = NewDatabase();
        db.SetInt("kept", 1);
        db.SetInt("removed", 2);
        db.Remove("removed");
        var other = new PlayerPrefsDB(false, "other.");
        db.AddDatabase(other);
        // AddDatabase copies existing keys into the added store, so "kept" is readable there right
        // away.
        Assert.Equal(1, other["kept", null]);
        db.Destroy();

        Host.Reset();
        MultiBackendDatabase again = NewDatabase();
        Assert.False(again.HasKey("removed"));
        Assert.Equal(1, again.GetInt("kept", 0));
        // Clearing and persisting here leaves the main store empty after the next reset, while the
        // separately prefixed "other." store still returns kept = 1.
        again.DeleteAll();
        again.PersistData();

        Host.Reset();
        Assert.Empty(NewDatabase().GetKeys());
        Assert.Equal(1, new PlayerPrefsDB(false, "other.")["kept", null]);
    }

    [Fact]
    public void EffectsFollowTheSfxSettingAsItChangesInTheDatabase()
    {
        GameServices.Initialize();
        GameServices.GetDB().SetBool(SettingsType.SFX, false);
        GameServices.GetAudio().PlayEffect(Effect.PUSH);
        GameServices.GetDB().SetBool(SettingsType.SFX, true);
        // With SFX switched back on, the effect logs its path together with the explicit volume
        // 12.
        GameServices.GetAudio().PlayEffectWithVolume(Effect.PUSH_FAIL, 12f);

        Assert.DoesNotContain("Audio/push volume", log.ToString());
        Assert.Contains("[Audio] AudioPlayer plays once Audio/push_fail volume 12", log.ToString());
    }

    [Theory]
    [InlineData(null, "user", "1.0.0", "does not provide an application identifier")]
    [InlineData("app", "", "1.0.0", "does not provide a unique user identifier")]
    [InlineData("app", "user", null, "does not provide an Application Version")]
    public void AnalyticsRefusesAConfigThatLacksAField(string app, string user, string version, string error)
    {
        // Each row leaves exactly one field null or empty. Init logs which field is missing,
        // TrackEvent then reports the SDK as uninitialized, and no buffer file is written.
        GA.Init(new GAConfig().SetApplicationId(app).SetUserId(user).SetApplicationVersion(version));
        GA.TrackEvent("start");

        Assert.Contains("[Error] [GA, Config] Config " + error, log.ToString());
        Assert.Contains("[Error] [GA] SDK has not been initialized", log.ToString());
        Assert.False(File.Exists(Path.Combine(data, "ga_buffer.dat")));
    }

    [Fact]
    public void AttributionStartsWithItsTokenTracksEventsAndParsesCallbacks()
    {
        AdjustAdapter.Start();
        AdjustAdapter.TrackEvent("level_won");
        Assert.Equal("YOUR_ADJUST_APP_TOKEN", Adjust.Config.AppToken);
        Assert.Equal(AdjustEnvironment.Production, Adjust.Config.Environment);
        Assert.Equal("level_won", Adjust.TrackedEvents[Adjust.TrackedEvents.Count - 1].EventToken);

        var success = new AdjustEventSuccess("{\"adid\":\"a1\",\"message\":\"tracked\",\"timestamp\":\"t\",\"eventToken\":\"e1\",\"jsonResponse\":{\"k\":\"v\"}}");
        Assert.Equal("a1", success.Adid);
        Assert.Equal("e1", success.EventToken);
        Assert.Equal("{\"k\":\"v\"}", success.GetJsonResponse());

        // willRetry arrives as the string "true" but parses to a bool, and an array jsonResponse
        // yields null.
        var failure = new AdjustSessionFailure("{\"message\":\"no\",\"willRetry\":\"true\",\"jsonResponse\":[1]}");
        Assert.True(failure.WillRetry);
        Assert.Null(failure.JsonResponse);

        // Input that is not JSON leaves the fields null rather than throwing.
        var unparsable = new AdjustSessionSuccess("not json");
        Assert.Null(unparsable.Message);
        Assert.Null(unparsable.JsonResponse);
    }
}
