/*
 * These tests drive Initializer through the Engine class. Each scene is registered as a lambda
 * that builds its objects, and the tests step frames one by one. The first test checks that the
 * train scene loads only after Core's shop and user tables are flagged as set. It also checks that
 * the Step components registered there initialise by ascending priority, with an async one taking
 * several frames and holding back those after it. The second test checks localisation lookups and
 * the two time formats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is one global state, so tests must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// pre_loader -> train once Core has its tables, then the registered objects by priority.
public class InitializerTests
{
    /// <summary>
    /// This list is shared by every Step and cleared at the start of the first test. An entry is
    /// the name alone, the name plus "!" if the scene was already initialised, or the name plus
    /// "&gt;" and "&lt;" for the start and end of an async initialisation.
    /// </summary>
    static readonly List<string> log = new List<string>();

    class Step : MonoBehaviour, IInitializable
    {
        public int priority;
        public bool async, inStart;
        /// <summary>
        /// Steps that register in Awake and steps that register in Start follow the two ways the
        /// game's objects register.
        /// </summary>
        void Awake() { if (!inStart) Initializer.setObjectToInit(this, priority); }
        void Start() { if (inStart) Initializer.setObjectToInit(this, priority); }
        public bool IsAsync() { return async; }
        public void Initialize() { log.Add(name + (Initializer.isSceneInited ? "!" : "")); }
        public IEnumerator InitializeAsync()
        {
            log.Add(name + ">");
            // The two yields make an async initialisation span frames, so the frame that starts it
            // logs only ">".
            yield return null;
            yield return null;
            log.Add(name + "<");
        }
    }

    static void Add(string name, int priority, bool async = false, bool inStart = false)
    {
        Step s = new GameObject(name).AddComponent<Step>();
        s.priority = priority;
        s.async = async;
        s.inStart = inStart;
    }

    [Fact]
    public void PreLoaderLoadsTrainAndInitialisesInPriorityOrder()
    {
        Engine.Reset();
        log.Clear();
        Initializer.Reset();
        // Both flags are cleared so the pre_loader scene has to wait. They are set to true further
        // down to let it move on.
        Core.shopInfoSeted = Core.userInfoSeted = false;
        Engine.RegisterScene("pre_loader", () =>
        {
            new GameObject("Initializer").AddComponent<Initializer>();
            new GameObject("Core");
            new GameObject("DataServer");
        });
        // Like the game: rails, stations, boosts and clown points register in Awake, the scene
        // loader and the collections in Start.
        Engine.RegisterScene("train", () =>
        {
            Add("clown", 1600);
            Add("station", 500);
            Add("loader", 1000, true, true);
            Add("rail", 100);
            Add("boost", 1000);
            Add("collection", 222, false, true);
        });
        Engine.LoadScene("pre_loader");
        // With both flags false, two frames pass without leaving pre_loader or finishing
        // initialisation.
        Engine.Frames(2);
        Assert.Equal("pre_loader", Engine.CurrentScene);
        Assert.False(Initializer.isInited);

        double before = Initializer.initTimestamp;
        // Setting both flags lets the next frame finish initialisation and load the train scene.
        // The Initializer, Core and DataServer objects must still be present after the load.
        Core.shopInfoSeted = Core.userInfoSeted = true;
        Engine.Frame();
        Assert.True(Initializer.isInited);
        Assert.Equal("train", Engine.CurrentScene);
        Assert.NotNull(GameObject.Find("Initializer"));
        Assert.NotNull(GameObject.Find("Core"));
        Assert.NotNull(GameObject.Find("DataServer"));

        Engine.Frame();
        // After one more frame, the synchronous steps have run in priority order: rail 100,
        // collection 222, station 500 and boost 1000. The async loader at 1000 has only started.
        // Clown at 1600 is still waiting.
        Assert.Equal(new[] { "rail", "collection", "station", "boost", "loader>" }, log);
        Assert.False(Initializer.isSceneInited);

        Engine.Frames(3);
        // Three frames later the loader has finished and clown has run. Clown has no "!", so it
        // ran before isSceneInited became true.
        Assert.Equal(new[] { "rail", "collection", "station", "boost", "loader>", "loader<", "clown" }, log);
        Assert.True(Initializer.isSceneInited);
        Assert.NotEqual(before, Initializer.initTimestamp);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LocalizeReadsTheTableAndFallsBackToTheKey()
    {
        Engine.Reset();
        Initializer.locale = "en";
        // A key with no entry in the table comes back unchanged.
        Assert.Equal("Accept", Initializer.Localize("accept"));
        Assert.Equal("noSuchKey", Initializer.Localize("noSuchKey"));
        // The input is in minutes: 90 gives "1 h 30 min". 1500 minutes is 25 hours, which gives
        // "1d 1h".
        Assert.Equal("1 h 30 min", Initializer.ToReadableTime(90));
        Assert.Equal("1d 1h", Initializer.ToReadableTimeShort(1500));
    }
}
