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
                if (m.Name == name && m.GetParameters().Length == args.Length)
                    return m.Invoke(Game, args);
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

        public void Dispose()
        {
            Game.Dispose();
            if (script != null)
                File.Delete(script);
        }
    }
}
