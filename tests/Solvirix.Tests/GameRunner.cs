using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Solvirix.Tests
{
    /// <summary>
    /// Runs the real Game1 frame by frame on this thread, with the Kinect stand-in replaying a script
    /// that the test can add lines to while the game runs, and reads or sets the game's own fields.
    /// </summary>
    sealed class GameRunner : IDisposable
    {
        public readonly Game1 Game;
        public bool Exited;
        private readonly string script;

        public GameRunner(string lines = null)
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            script = lines == null ? null : Path.GetTempFileName();
            if (script != null)
                File.WriteAllText(script, lines);
            Environment.SetEnvironmentVariable("KINECT_SCRIPT", script);
            // MonoGame closes OpenAL when a game is disposed but still counts it as started; let the
            // next game in this process open it again.
            FieldInfo audio = typeof(SoundEffect).GetField("_systemState", BindingFlags.Static | BindingFlags.NonPublic);
            audio.SetValue(null, Enum.ToObject(audio.FieldType, 0));
            Game = new Game1();
            Game.Exiting += (sender, e) => Exited = true;
            Game.RunOneFrame();
        }

        /// <summary>
        /// Lines with time 0 are applied by the sensor at its next frame.
        /// </summary>
        public void Say(string lines)
        {
            File.AppendAllText(script, lines);
            Thread.Sleep(100);
        }

        public T Get<T>(string name)
        {
            return (T)Field(name).GetValue(Game);
        }

        public void Set(string name, object value)
        {
            Field(name).SetValue(Game, value);
        }

        public object Call(string name, params object[] args)
        {
            foreach (MethodInfo m in typeof(Game1).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                ParameterInfo[] parameters = m.GetParameters();
                bool fits = m.Name == name && parameters.Length == args.Length;
                for (int i = 0; fits && i < args.Length; i++)
                {
                    Type type = parameters[i].ParameterType;
                    fits = (type.IsByRef ? type.GetElementType() : type).IsInstanceOfType(args[i]);
                }
                if (fits)
                    return m.Invoke(Game, args);
            }
            throw new MissingMethodException(name);
        }

        private static FieldInfo Field(string name)
        {
            return typeof(Game1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// Runs frames for the given wall-clock seconds.
        /// </summary>
        public void For(double seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
                Game.RunOneFrame();
        }

        /// <summary>
        /// Runs frames until the condition holds; fails the test after the given seconds.
        /// </summary>
        public void Until(Func<bool> condition, double seconds, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Holds a key down for two frames, as the keyboard would.
        /// </summary>
        public void Press(Keys key)
        {
            List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            keys.Add(key);
            Frames(2);
            keys.Remove(key);
        }

        /// <summary>
        /// A started game with the intro skipped by Enter, on the main menu once the title screen has
        /// seen someone for a second.
        /// </summary>
        public static GameRunner AtMenu(string lines)
        {
            GameRunner run = new GameRunner(lines);
            run.Press(Keys.Enter);
            run.Until(() => !run.Get<bool>("gameIntro"), 10, "the title video to end");
            run.Until(() => !run.Get<bool>("title"), 10, "the main menu");
            return run;
        }

        /// <summary>
        /// True when no screen transition is running.
        /// </summary>
        public bool Settled()
        {
            foreach (string flag in new[] { "menuToLoad", "loadToMenu", "loadToCharSel", "loadToPause", "loadToMission", "missionToLoad", "pauseToMenu" })
                if (Get<bool>(flag))
                    return false;
            return true;
        }

        /// <summary>
        /// Once the screen has settled, the player points the right forearm and holds the left hand up
        /// until the choice is taken, then lowers it.
        /// </summary>
        public void Choose(int id, double degrees, Func<bool> taken, string what)
        {
            Until(Settled, 5, "the screen to settle before " + what);
            Say(Pose.Point(id, degrees) + Pose.LeftUp(id));
            Until(taken, 5, what);
            Say(Pose.LeftDown(id));
            Frames(5);
        }

        /// <summary>
        /// From the main menu, through quick play's character selection (player 1 takes the bot up,
        /// player 2 the bot left) to the mission screen.
        /// </summary>
        public void ToMission()
        {
            Choose(Pose.A, 0, () => Get<bool>("started"), "quick play");
            Choose(Pose.A, 0, () => Get<int>("selectingCharacter") == 2, "player 1's bot");
            Choose(Pose.B, 270, () => Get<bool>("characterSelected"), "player 2's bot");
            Until(Settled, 5, "the mission screen");
        }

        /// <summary>
        /// The Q key: a round at once. The target is set to the given atom, both bots hold one proton,
        /// and no particles drift in, so that only the particles a test feeds can be collected.
        /// </summary>
        public void QuickRound(int protons, int neutrons, int electrons)
        {
            Press(Keys.Q);
            Set("protons", protons);
            Set("neutrons", neutrons);
            Set("electrons", electrons);
            foreach (Bot b in Get<Bot[]>("bots"))
            {
                b.Protons = 1;
                b.Neutrons = 0;
                b.Electrons = 0;
            }
            Set("PARTICLE_LIMIT", 0);
            Get<List<Particle>>("particles").Clear();
        }

        public Bot Bot(int number)
        {
            return Get<Bot[]>("bots")[number - 1];
        }

        /// <summary>
        /// Puts a particle of the given kind on the bot; the game collects it on its next frame.
        /// </summary>
        public void Feed(int number, ParticleID type)
        {
            Particle p = new Particle(type);
            p.position = Bot(number).position;
            p.direction = Microsoft.Xna.Framework.Vector2.Zero;
            Get<List<Particle>>("particles").Add(p);
        }

        public void Dispose()
        {
            Game.Dispose();
            if (script == null)
                return;
            ((Microsoft.Research.Kinect.Nui.Runtime)Field("nui").GetValue(Game)).Uninitialize();
            Thread.Sleep(100);
            File.Delete(script);
        }
    }
}
