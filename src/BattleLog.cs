using System;

namespace BattleSystem
{
    /// <summary>
    /// Battle log: warnings go to standard error; debug and info lines go to the debug output,
    /// off the console.
    /// </summary>
    public class BattleLog
    {
        public static void Debug(params object[] objs)
        {
            System.Diagnostics.Debug.WriteLine(ToString(objs));
        }

        public static void Info(params object[] objs)
        {
            System.Diagnostics.Debug.WriteLine(ToString(objs));
        }

        public static void Warning(params object[] objs)
        {
            Console.Error.WriteLine(ToString(objs));
        }

        public static string ToString(params object[] objs)
        {
            if (objs == null)
            {
                return "null";
            }
            string[] texts = new string[objs.Length];
            for (int i = 0; i < objs.Length; i++)
            {
                texts[i] = objs[i] == null ? "null" : objs[i].ToString();
            }
            return string.Join(" ", texts);
        }
    }
}
