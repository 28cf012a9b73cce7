using System;
using System.Collections.Generic;

namespace BorderlandsHexMultitool.Models
{
    public class ConsoleKeyModel
    {
        public enum AvailableKeys
        {
            Tilde,
            F6
        }

        public string ConsoleKey { get; set; }

        public static IEnumerable<ConsoleKeyModel> GetAllPossibleKeys()
        {
            List<string> allKeys = new List<string>()
            { "F6", "Tilde", "F1", "F2", "F3", "F4", "F5", "F7", "F8", "F9", "F10", "F11", "F12",
              "A", "B","C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z","Escape",
              "Tab", "ScrollLock", "Pause", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "zero", "Underscore", "Equals",
              "Backslash", "LeftBracket", "RightBracket","Enter", "CapsLock", "Semicolon", "Quote", "LeftShift", "Comma", "Period", "RightShift", "LeftControl",
               "LeftAlt", "SpaceBar", "RightAlt", "RightControl", "Left", "Up", "Down", "Right", "Home", "End", "Insert",
              "PageUp", "Delete", "PageDown", "NumLock", "Divide", "Multiply", "Subtract", "Add", "NumPadOne", "NumPadTwo", "NumPadThree", "NumPadFour", "NumPadFive",
              "NumPadSix", "NumPadSeven", "NumPadEight", "NumPadNine","NumPadZero","Decimal"};

            foreach (var key in allKeys)
            {
                yield return new ConsoleKeyModel { ConsoleKey = key };
            }
        }
    }
}
