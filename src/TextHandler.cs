/*
 * Turns keyboard input into typed text. Each call to AddKeypressToString reads the current
 * keyboard state and compares it with the state saved by the previous call. It then returns the
 * given string with at most one character (or four spaces for Tab) appended, or with its last
 * character removed by Backspace. A key counts as freshly pressed when it is down now and was up
 * in the saved state; a held key repeats once a shared call counter reaches 30. The saved state
 * and the counter are static and shared by every caller, so text fields read in the same update
 * share one input history. KeyDown and KeyUp wrap the KeyboardState queries used throughout.
 */
using Microsoft.Xna.Framework.Input;

namespace platformer01
{
    /// <summary>
    /// All state lives in static fields, so there is one input history for the whole program rather
    /// than one per text field.
    /// </summary>
    static class TextHandler
    {
        /// <summary>
        /// Keyboard state from the end of the last AddKeypressToString call, used to tell a fresh
        /// press (up there, down now) from a held key. It is first filled when the class is
        /// initialized, so a key already held then is not treated as freshly pressed on the first
        /// call. It is public, so any code that assigns it changes which keys the next call treats
        /// as new.
        /// </summary>
        public static KeyboardState prevkeys = Keyboard.GetState();

        /// <summary>
        /// Counts calls since the last fresh press of an accepted key, capped at 30. Trace: a fresh
        /// press sets it to 0 and the end of the same call raises it to 1. After 29 more calls it
        /// reads 30 on entry, so the held key repeats on that call. Because the cap keeps it at 30,
        /// the key repeats on every later call until another fresh press resets the counter. It is
        /// one counter for all keys, not one per key.
        /// </summary>
        private static int backAmount = 0;

        /// <summary>
        /// Returns stringToAddTo after applying at most one keypress from this call: a character
        /// appended when the string is shorter than maxLength, or the last character removed by
        /// Backspace. The argument itself is not changed, so the caller must keep the returned
        /// string and pass it back on the next call. A null string throws at the first Length read.
        /// </summary>
        public static string AddKeypressToString(string stringToAddTo, int maxLength)
        {
            // Read once so every key test in this call sees the same snapshot; this same snapshot
            // becomes prevkeys at the end.
            KeyboardState currkeys = Keyboard.GetState();
            string textToAdd = "";
            bool shift = false;
            // Either Shift key selects the upper character for letters, digits and punctuation.
            // Caps Lock is never read, so it has no effect on case.
            if (TextHandler.KeyDown(currkeys, Keys.LeftShift) || TextHandler.KeyDown(currkeys, Keys.RightShift))
            {
                shift = true;
            }

            // Typing is allowed only below the limit. With maxLength 5 and a 5-character string,
            // no branch in this block runs, but the Backspace check below sits outside it and
            // still works. A string already longer than maxLength gets nothing added.
            if (stringToAddTo.Length < maxLength)
            {
                // Each branch fires when the key is down now and either was up in prevkeys (a
                // fresh press) or the shared counter has reached 30 (auto-repeat). The branches
                // form one else-if chain, so only the first matching key in this order is used per
                // call. If A and B are both freshly pressed, only A is typed; B is then down in
                // prevkeys, so it is not seen as fresh on the next call.
                if (TextHandler.KeyDown(currkeys, Keys.A) && (TextHandler.KeyUp(prevkeys, Keys.A) || backAmount == 30))
                {
                    if (shift) { textToAdd = "A"; }
                    else { textToAdd = "a"; }
                    // Only a fresh press restarts the repeat delay. A repeat leaves the counter at
                    // 30, so holding the key keeps repeating on each call.
                    if (TextHandler.KeyUp(prevkeys, Keys.A)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.B) && (TextHandler.KeyUp(prevkeys, Keys.B) || backAmount == 30))
                {
                    if (shift) { textToAdd = "B"; }
                    else { textToAdd = "b"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.B)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.C) && (TextHandler.KeyUp(prevkeys, Keys.C) || backAmount == 30))
                {
                    if (shift) { textToAdd = "C"; }
                    else { textToAdd = "c"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.C)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.D) && (TextHandler.KeyUp(prevkeys, Keys.D) || backAmount == 30))
                {
                    if (shift) { textToAdd = "D"; }
                    else { textToAdd = "d"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.D)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.E) && (TextHandler.KeyUp(prevkeys, Keys.E) || backAmount == 30))
                {
                    if (shift) { textToAdd = "E"; }
                    else { textToAdd = "e"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.E)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.F) && (TextHandler.KeyUp(prevkeys, Keys.F) || backAmount == 30))
                {
                    if (shift) { textToAdd = "F"; }
                    else { textToAdd = "f"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.F)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.G) && (TextHandler.KeyUp(prevkeys, Keys.G) || backAmount == 30))
                {
                    if (shift) { textToAdd = "G"; }
                    else { textToAdd = "g"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.G)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.H) && (TextHandler.KeyUp(prevkeys, Keys.H) || backAmount == 30))
                {
                    if (shift) { textToAdd = "H"; }
                    else { textToAdd = "h"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.H)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.I) && (TextHandler.KeyUp(prevkeys, Keys.I) || backAmount == 30))
                {
                    if (shift) { textToAdd = "I"; }
                    else { textToAdd = "i"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.I)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.J) && (TextHandler.KeyUp(prevkeys, Keys.J) || backAmount == 30))
                {
                    if (shift) { textToAdd = "J"; }
                    else { textToAdd = "j"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.J)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.K) && (TextHandler.KeyUp(prevkeys, Keys.K) || backAmount == 30))
                {
                    if (shift) { textToAdd = "K"; }
                    else { textToAdd = "k"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.K)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.L) && (TextHandler.KeyUp(prevkeys, Keys.L) || backAmount == 30))
                {
                    if (shift) { textToAdd = "L"; }
                    else { textToAdd = "l"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.L)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.M) && (TextHandler.KeyUp(prevkeys, Keys.M) || backAmount == 30))
                {
                    if (shift) { textToAdd = "M"; }
                    else { textToAdd = "m"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.M)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.N) && (TextHandler.KeyUp(prevkeys, Keys.N) || backAmount == 30))
                {
                    if (shift) { textToAdd = "N"; }
                    else { textToAdd = "n"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.N)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.O) && (TextHandler.KeyUp(prevkeys, Keys.O) || backAmount == 30))
                {
                    if (shift) { textToAdd = "O"; }
                    else { textToAdd = "o"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.O)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.P) && (TextHandler.KeyUp(prevkeys, Keys.P) || backAmount == 30))
                {
                    if (shift) { textToAdd = "P"; }
                    else { textToAdd = "p"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.P)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.Q) && (TextHandler.KeyUp(prevkeys, Keys.Q) || backAmount == 30))
                {
                    if (shift) { textToAdd = "Q"; }
                    else { textToAdd = "q"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.Q)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.R) && (TextHandler.KeyUp(prevkeys, Keys.R) || backAmount == 30))
                {
                    if (shift) { textToAdd = "R"; }
                    else { textToAdd = "r"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.R)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.S) && (TextHandler.KeyUp(prevkeys, Keys.S) || backAmount == 30))
                {
                    if (shift) { textToAdd = "S"; }
                    else { textToAdd = "s"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.S)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.T) && (TextHandler.KeyUp(prevkeys, Keys.T) || backAmount == 30))
                {
                    if (shift) { textToAdd = "T"; }
                    else { textToAdd = "t"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.T)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.U) && (TextHandler.KeyUp(prevkeys, Keys.U) || backAmount == 30))
                {
                    if (shift) { textToAdd = "U"; }
                    else { textToAdd = "u"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.U)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.V) && (TextHandler.KeyUp(prevkeys, Keys.V) || backAmount == 30))
                {
                    if (shift) { textToAdd = "V"; }
                    else { textToAdd = "v"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.V)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.W) && (TextHandler.KeyUp(prevkeys, Keys.W) || backAmount == 30))
                {
                    if (shift) { textToAdd = "W"; }
                    else { textToAdd = "w"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.W)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.X) && (TextHandler.KeyUp(prevkeys, Keys.X) || backAmount == 30))
                {
                    if (shift) { textToAdd = "X"; }
                    else { textToAdd = "x"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.X)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.Y) && (TextHandler.KeyUp(prevkeys, Keys.Y) || backAmount == 30))
                {
                    if (shift) { textToAdd = "Y"; }
                    else { textToAdd = "y"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.Y)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.Z) && (TextHandler.KeyUp(prevkeys, Keys.Z) || backAmount == 30))
                {
                    if (shift) { textToAdd = "Z"; }
                    else { textToAdd = "z"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.Z)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.D1) && (TextHandler.KeyUp(prevkeys, Keys.D1) || backAmount == 30))
                {
                    // The top-row digit keys give the symbols printed above them on a US keyboard
                    // when Shift is held. For example, Shift+D1 gives "!" and D1 alone gives "1".
                    if (shift) { textToAdd = "!"; }
                    else { textToAdd = "1"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.D1)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.D2) && (TextHandler.KeyUp(prevkeys, Keys.D2) || backAmount == 30))
                {
                    if (shift) { textToAdd = "@"; }
                    else { textToAdd = "2"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.D2)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.D3) && (TextHandler.KeyUp(prevkeys, Keys.D3) || backAmount == 30))
                {
                    if (shift) { textToAdd = "#"; }
                    else { textToAdd = "3"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.D3)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.D4) && (TextHandler.KeyUp(prevkeys, Keys.D4) || backAmount == 30))
                {
                    if (shift) { textToAdd = "$"; }
                    else { textToAdd = "4"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.D4)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.D5) && (TextHandler.KeyUp(prevkeys, Keys.D5) || backAmount == 30))
                {
                    if (shift) { textToAdd = "%"; }
                    else { textToAdd = "5"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.D5)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.D6) && (TextHandler.KeyUp(prevkeys, Keys.D6) || backAmount == 30))
                {
                    if (shift) { textToAdd = "^"; }
                    else { textToAdd = "6"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.D6)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.D7) && (TextHandler.KeyUp(prevkeys, Keys.D7) || backAmount == 30))
                {
                    if (shift) { textToAdd = "&"; }
                    else { textToAdd = "7"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.D7)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.D8) && (TextHandler.KeyUp(prevkeys, Keys.D8) || backAmount == 30))
                {
                    if (shift) { textToAdd = "*"; }
                    else { textToAdd = "8"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.D8)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.D9) && (TextHandler.KeyUp(prevkeys, Keys.D9) || backAmount == 30))
                {
                    if (shift) { textToAdd = "("; }
                    else { textToAdd = "9"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.D9)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.D0) && (TextHandler.KeyUp(prevkeys, Keys.D0) || backAmount == 30))
                {
                    if (shift) { textToAdd = ")"; }
                    else { textToAdd = "0"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.D0)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.NumPad1) && (TextHandler.KeyUp(prevkeys, Keys.NumPad1) || backAmount == 30))
                {
                    // Numeric keypad keys give the same digit whether or not Shift is held, so
                    // both arms of each keypad branch are identical.
                    if (shift) { textToAdd = "1"; }
                    else { textToAdd = "1"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.NumPad1)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.NumPad2) && (TextHandler.KeyUp(prevkeys, Keys.NumPad2) || backAmount == 30))
                {
                    if (shift) { textToAdd = "2"; }
                    else { textToAdd = "2"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.NumPad2)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.NumPad3) && (TextHandler.KeyUp(prevkeys, Keys.NumPad3) || backAmount == 30))
                {
                    if (shift) { textToAdd = "3"; }
                    else { textToAdd = "3"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.NumPad3)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.NumPad4) && (TextHandler.KeyUp(prevkeys, Keys.NumPad4) || backAmount == 30))
                {
                    if (shift) { textToAdd = "4"; }
                    else { textToAdd = "4"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.NumPad4)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.NumPad5) && (TextHandler.KeyUp(prevkeys, Keys.NumPad5) || backAmount == 30))
                {
                    if (shift) { textToAdd = "5"; }
                    else { textToAdd = "5"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.NumPad5)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.NumPad6) && (TextHandler.KeyUp(prevkeys, Keys.NumPad6) || backAmount == 30))
                {
                    if (shift) { textToAdd = "6"; }
                    else { textToAdd = "6"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.NumPad6)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.NumPad7) && (TextHandler.KeyUp(prevkeys, Keys.NumPad7) || backAmount == 30))
                {
                    if (shift) { textToAdd = "7"; }
                    else { textToAdd = "7"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.NumPad7)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.NumPad8) && (TextHandler.KeyUp(prevkeys, Keys.NumPad8) || backAmount == 30))
                {
                    if (shift) { textToAdd = "8"; }
                    else { textToAdd = "8"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.NumPad8)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.NumPad9) && (TextHandler.KeyUp(prevkeys, Keys.NumPad9) || backAmount == 30))
                {
                    if (shift) { textToAdd = "9"; }
                    else { textToAdd = "9"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.NumPad9)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.NumPad0) && (TextHandler.KeyUp(prevkeys, Keys.NumPad0) || backAmount == 30))
                {
                    if (shift) { textToAdd = "0"; }
                    else { textToAdd = "0"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.NumPad0)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.OemComma) && (TextHandler.KeyUp(prevkeys, Keys.OemComma) || backAmount == 30))
                {
                    // The Oem keys map to punctuation as on a US keyboard: the else arm gives the
                    // unshifted character and the Shift arm the shifted one, e.g. OemComma gives
                    // "," or "<".
                    if (shift) { textToAdd = "<"; }
                    else { textToAdd = ","; }
                    if (TextHandler.KeyUp(prevkeys, Keys.OemComma)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.OemPeriod) && (TextHandler.KeyUp(prevkeys, Keys.OemPeriod) || backAmount == 30))
                {
                    if (shift) { textToAdd = ">"; }
                    else { textToAdd = "."; }
                    if (TextHandler.KeyUp(prevkeys, Keys.OemPeriod)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.OemSemicolon) && (TextHandler.KeyUp(prevkeys, Keys.OemSemicolon) || backAmount == 30))
                {
                    if (shift) { textToAdd = ":"; }
                    else { textToAdd = ";"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.OemSemicolon)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.OemQuotes) && (TextHandler.KeyUp(prevkeys, Keys.OemQuotes) || backAmount == 30))
                {
                    if (shift) { textToAdd = "\""; }
                    else { textToAdd = "'"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.OemQuotes)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.OemPipe) && (TextHandler.KeyUp(prevkeys, Keys.OemPipe) || backAmount == 30))
                {
                    if (shift) { textToAdd = "|"; }
                    else { textToAdd = "\\"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.OemPipe)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.OemQuestion) && (TextHandler.KeyUp(prevkeys, Keys.OemQuestion) || backAmount == 30))
                {
                    if (shift) { textToAdd = "?"; }
                    else { textToAdd = "/"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.OemQuestion)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.OemMinus) && (TextHandler.KeyUp(prevkeys, Keys.OemMinus) || backAmount == 30))
                {
                    if (shift) { textToAdd = "_"; }
                    else { textToAdd = "-"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.OemMinus)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.OemPlus) && (TextHandler.KeyUp(prevkeys, Keys.OemPlus) || backAmount == 30))
                {
                    if (shift) { textToAdd = "+"; }
                    else { textToAdd = "="; }
                    if (TextHandler.KeyUp(prevkeys, Keys.OemPlus)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.OemTilde) && (TextHandler.KeyUp(prevkeys, Keys.OemTilde) || backAmount == 30))
                {
                    if (shift) { textToAdd = "~"; }
                    else { textToAdd = "`"; }
                    if (TextHandler.KeyUp(prevkeys, Keys.OemTilde)) { backAmount = 0; }
                }
                else if (stringToAddTo.Length <= maxLength - 4 && TextHandler.KeyDown(currkeys, Keys.Tab) && (TextHandler.KeyUp(prevkeys, Keys.Tab) || backAmount == 30))
                {
                    // Tab adds four spaces, and its branch also requires at least four free
                    // places, so the result cannot pass maxLength. With maxLength 10, a
                    // 6-character string becomes 10 characters; at 7 characters the Tab branch is
                    // skipped and the chain moves on to Space.
                    if (shift) { textToAdd = "    "; }
                    else { textToAdd = "    "; }
                    if (TextHandler.KeyUp(prevkeys, Keys.Tab)) { backAmount = 0; }
                }
                else if (TextHandler.KeyDown(currkeys, Keys.Space) && (TextHandler.KeyUp(prevkeys, Keys.Space) || backAmount == 30))
                {
                    // Space is last in the chain, so any other accepted key held at the same time
                    // takes priority over it; Shift makes no difference.
                    if (shift) { textToAdd = " "; }
                    else { textToAdd = " "; }
                    if (TextHandler.KeyUp(prevkeys, Keys.Space)) { backAmount = 0; }
                }
            }
            // Backspace uses the same fresh-press-or-counter rule but is checked outside the
            // length block and after the character chain. That lets it work when the string is
            // full, and it wins over any character picked above in this call.
            if (TextHandler.KeyDown(currkeys, Keys.Back))
                if (TextHandler.KeyUp(prevkeys, Keys.Back) || backAmount == 30)
                {
                    // On an empty string Backspace does nothing, and a fresh press of it then does
                    // not reset the counter either.
                    if (stringToAddTo != "")
                    {
                        // Clearing the pending character means a call with both a letter and
                        // Backspace down only deletes. Without it, the letter would be appended
                        // right after the deletion: "ab" with A and Back down would become "aa"
                        // rather than "a".
                        textToAdd = "";
                        stringToAddTo = stringToAddTo.Substring(0, stringToAddTo.Length - 1);
                        if (TextHandler.KeyUp(prevkeys, Keys.Back)) { backAmount = 0; }
                    }
                }

            // The counter climbs on every call, even while nothing is pressed, and is held at 30.
            // It therefore rests at 30 between presses, and each fresh press is what starts a new
            // 30-call delay.
            backAmount++;
            if (backAmount > 30)
            {
                backAmount = 30;
            }

            // When no branch matched, textToAdd is still empty and the input string is returned
            // unchanged.
            stringToAddTo += textToAdd;
            // Saving the snapshot here makes the next call compare against this one. If the
            // keyboard has not changed between two calls, the second finds no fresh presses, and
            // only auto-repeat can fire.
            prevkeys = currkeys;
            return stringToAddTo;
        }

        /// <summary>
        /// Returns whether the key is pressed in the given snapshot. It is a thin wrapper over
        /// KeyboardState.IsKeyDown, so the tests above read the same for the current and saved
        /// states.
        /// </summary>
        public static bool KeyDown(KeyboardState keyState, Keys key)
        {
            if (keyState.IsKeyDown(key))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The complement of KeyDown, wrapping IsKeyUp. The method above applies it only to
        /// prevkeys, to check that a key was released before this call.
        /// </summary>
        public static bool KeyUp(KeyboardState keyState, Keys key)
        {
            if (keyState.IsKeyUp(key))
            {
                return true;
            }
            return false;
        }
    }
}
