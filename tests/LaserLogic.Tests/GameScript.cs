using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Microsoft.Xna.Framework;
using LaserLogic;

namespace LaserLogic.Tests
{
    // Runs the real game in its own window and plays a script inside Game.Run(): the script
    // yields a Func<bool> to wait until it holds, an int to wait that many frames, or a key name
    // for xdotool to press on the X display ("+a" holds a key down, "-a" lets it go).
    class GameScript : GameComponent
    {
        const int FRAME_LIMIT = 60 * 60;
        const int KEY_FRAMES = 3;

        IEnumerator<object> script;
        Func<bool> until;
        int framesToWait, frames;
        string keyToRelease;
        Exception error;

        GameScript(Game game, IEnumerable<object> body) : base(game)
        {
            script = body.GetEnumerator();
        }

        public static void run(Func<LaserLogicGame, IEnumerable<object>> body)
        {
            string data = Path.Combine(Path.GetTempPath(), "laserlogic-tests");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            using (LaserLogicGame game = new LaserLogicGame())
            {
                GameScript gs = new GameScript(game, body(game));
                game.Components.Add(gs);
                game.Run();
                if (gs.error != null) { ExceptionDispatchInfo.Capture(gs.error).Throw(); }
            }
        }

        public override void Update(GameTime gameTime)
        {
            try
            {
                if (++frames > FRAME_LIMIT) { throw new TimeoutException("script still waiting after " + frames + " frames"); }
                if (framesToWait > 0 && --framesToWait > 0) { return; }
                if (keyToRelease != null)
                {
                    xdotool("keyup", keyToRelease);
                    keyToRelease = null;
                    framesToWait = KEY_FRAMES;
                    return;
                }
                if (until != null && !until()) { return; }
                until = null;
                if (!script.MoveNext()) { Game.Exit(); return; }
                object step = script.Current;
                if (step is Func<bool>) { until = (Func<bool>)step; }
                else if (step is int) { framesToWait = (int)step; }
                else
                {
                    string key = (string)step;
                    if (key.StartsWith("+")) { xdotool("keydown", key.Substring(1)); }
                    else if (key.StartsWith("-")) { xdotool("keyup", key.Substring(1)); }
                    else { xdotool("keydown", key); keyToRelease = key; }
                    framesToWait = KEY_FRAMES;
                }
            }
            catch (Exception e)
            {
                error = e;
                Game.Exit();
            }
        }

        static void xdotool(string action, string key)
        {
            Process.Start(new ProcessStartInfo("xdotool", action + " " + key) { UseShellExecute = false }).WaitForExit();
        }

        // ---- what the game holds privately, read the way its own code reads it

        public static object field(object o, string name)
        {
            Type t = o is Type ? (Type)o : o.GetType();
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null) { return f.GetValue(o is Type ? null : o); }
            }
            throw new MissingFieldException(name);
        }

        // the screen on show once no screen is sliding in, else null
        public static string screen(LaserLogicGame game)
        {
            if (field(game, "screenNext") != null) { return null; }
            return field(game, "screenCurrent").GetType().Name;
        }

        public static DialogMessage dialog(LaserLogicGame game)
        {
            List<DialogMessage> messages = (List<DialogMessage>)field(game.DialogMessages, "messagesToShow");
            return messages.Count > 0 ? messages[0] : null;
        }

        public static string text(DialogMessage dm)
        {
            return (string)field(dm, "line1");
        }

        // the splash until "PRESS START...", then S: the main menu with player one
        public static IEnumerable<object> toMainMenu(LaserLogicGame game)
        {
            yield return (Func<bool>)(() => !game.IsLoadingContent && field(field(game, "screenSplash"), "animatePressStart") != null);
            yield return "s";
            yield return (Func<bool>)(() => screen(game) == "ScreenMainMenu");
        }
    }
}
