using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using LaserLogic;

namespace LaserLogic.Tests
{
    // Runs the real game in its own window and plays a script inside Game.Run(): the script
    // yields a Func<bool> to wait until it holds, an int to wait that many frames, or a key name
    // for xdotool to press on the X display ("+a" holds a key down, "-a" lets it go), or gameEnds
    // to wait for the game to quit by itself. Frames are
    // counted in draws: the window's events are read once a frame, however many updates it runs.
    class GameScript : DrawableGameComponent
    {
        const int FRAME_LIMIT = 60 * 60;
        const int KEY_FRAMES = 3;
        public static readonly object gameEnds = new object();

        // the user's local application data folder for the game of this process: empty at its start
        public static readonly string dataFolder = Path.Combine(Path.GetTempPath(), "laserlogic-tests", Environment.ProcessId.ToString());

        IEnumerator<object> script;
        Func<bool> until;
        int waitUntilFrame, frames, steps;
        string keyToRelease;
        bool finished;
        Exception error;

        GameScript(Game game, IEnumerable<object> body) : base(game)
        {
            script = body.GetEnumerator();
        }

        // a game opens one window per process (Mesa crashes on a second OpenGL context), so the
        // test runs again in a test host of its own, where run() plays the game
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void run(Func<LaserLogicGame, IEnumerable<object>> body)
        {
            // In the test host run() starts another test host, filtered to just the calling test,
            // with LASERLOGIC_GAME_PROCESS set; that child plays the game, and a nonzero exit
            // fails this test with the child's output.
            if (Environment.GetEnvironmentVariable("LASERLOGIC_GAME_PROCESS") == null)
            {
                // Frame 1 is the test method that called run(); NoInlining keeps run() a frame of
                // its own, so this finds the caller.
                MethodBase test = new StackFrame(1).GetMethod();
                ProcessStartInfo psi = new ProcessStartInfo("dotnet", "test \"" + Assembly.GetExecutingAssembly().Location +
                    "\" --filter \"FullyQualifiedName=" + test.DeclaringType.FullName + "." + test.Name + "\"")
                    { UseShellExecute = false, RedirectStandardOutput = true };
                psi.Environment["LASERLOGIC_GAME_PROCESS"] = "1";
                using (Process p = Process.Start(psi))
                {
                    // The output is read to the end before WaitForExit, so a child that fills the
                    // redirected pipe cannot stall.
                    string output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    if (p.ExitCode != 0) { throw new Exception(output); }
                }
                return;
            }
            Directory.CreateDirectory(dataFolder);
            // On Linux .NET takes the local application data folder from XDG_DATA_HOME, so every
            // game process starts with empty saved data.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataFolder);
            using (LaserLogicGame game = new LaserLogicGame())
            {
                GameScript gs = new GameScript(game, body(game));
                game.Components.Add(gs);
                game.Run();
                // A plain key whose release step had not come yet is still down on the X display;
                // it is let go here so it does not stay held.
                if (gs.keyToRelease != null) { xdotool("keyup", gs.keyToRelease); }
                // The game may quit before the script has asked for its next step; if that step is
                // gameEnds, the quit is what the script was waiting for.
                if (gs.error == null && !gs.finished && gs.script.MoveNext() && gs.script.Current == gameEnds) { gs.finished = true; }
                Directory.Delete(dataFolder, true);
                // ExceptionDispatchInfo rethrows the failure from Update with its original stack
                // trace.
                if (gs.error != null) { ExceptionDispatchInfo.Capture(gs.error).Throw(); }
                if (!gs.finished) { throw new OperationCanceledException("the game ended before its script"); }
            }
        }

        public override void Update(GameTime gameTime)
        {
            try
            {
                // frames counts every draw since the game started, not just those of this step, so
                // the whole script must end within 3600 draws.
                if (frames > FRAME_LIMIT) { throw new TimeoutException("step " + steps + " still waiting after " + frames + " frames"); }
                if (frames < waitUntilFrame) { return; }
                // A plain key: wait until the game reads it as down, send keyup, then wait until
                // it reads as up and at least KEY_FRAMES more draws have passed, so a press that
                // is too short is never missed.
                if (keyToRelease != null)
                {
                    if (!isDown(keyToRelease)) { return; }
                    xdotool("keyup", keyToRelease);
                    // The lambda gets its own copy because keyToRelease is set to null on the next
                    // line.
                    string released = keyToRelease;
                    until = () => !isDown(released);
                    keyToRelease = null;
                    waitUntilFrame = frames + KEY_FRAMES;
                    return;
                }
                if (until != null && !until()) { return; }
                until = null;
                if (!script.MoveNext()) { finished = true; Game.Exit(); return; }
                object step = script.Current;
                steps++;
                // The condition never holds, so only the game quitting ends this step.
                if (step == gameEnds) { finished = true; until = () => false; }
                else if (step is Func<bool>) { until = (Func<bool>)step; }
                else if (step is int) { waitUntilFrame = frames + (int)step; }
                else
                {
                    // Any other step must be a string; a value of another type throws
                    // InvalidCastException, which fails the test.
                    string key = (string)step;
                    // "+a" and "-a" wait until the state is seen, then leave the key as they put
                    // it.
                    if (key.StartsWith("+")) { xdotool("keydown", key.Substring(1)); until = () => isDown(key.Substring(1)); }
                    else if (key.StartsWith("-")) { xdotool("keyup", key.Substring(1)); until = () => !isDown(key.Substring(1)); }
                    else { xdotool("keydown", key); keyToRelease = key; }
                    waitUntilFrame = frames + KEY_FRAMES;
                }
            }
            catch (Exception e)
            {
                // Any failure stops the game; run() rethrows it once Run returns.
                error = e;
                Game.Exit();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            frames++;
        }

        // whether the game has read the key's state from the window yet
        static bool isDown(string key)
        {
            // Names are parsed into Keys ignoring case, so "a" and "A" both give Keys.A; a name
            // that is not a Keys member throws. xdotool gets the same name, so it has to suit
            // both.
            return Keyboard.GetState().IsKeyDown((Keys)Enum.Parse(typeof(Keys), key, true));
        }

        static void xdotool(string action, string key)
        {
            // Waiting for xdotool to exit makes sure the event has been sent before the script
            // goes on.
            Process.Start(new ProcessStartInfo("xdotool", action + " " + key) { UseShellExecute = false }).WaitForExit();
        }

        // ---- what the game holds privately, read the way its own code reads it

        public static object field(object o, string name)
        {
            // A Type reads static fields of that type; any other object reads its own fields. Base
            // classes are searched in turn because GetField does not return private fields
            // declared in a base class.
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
            // screenNext is set while a screen slides in.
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
            // S is only pressed once loading has ended and the "PRESS START" prompt is animating.
            yield return (Func<bool>)(() => !game.IsLoadingContent && field(field(game, "screenSplash"), "animatePressStart") != null);
            yield return "s";
            yield return (Func<bool>)(() => screen(game) == "ScreenMainMenu");
        }
    }
}
