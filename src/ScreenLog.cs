/*
 * Collects numbered log lines assigned to the static Message and draws them each GUI pass in the
 * screen's right third.
 */
using UnityEngine;

public class ScreenLog : MonoBehaviour {
   const int kMaxLines = 40;
   static int _lines = 0;
   static string _message = string.Empty;

   void OnGUI() {
      GUI.color = Color.white;
      GUI.skin.label.fontSize = 14;
      GUI.Label(new Rect(Screen.width - Screen.width/3, 0, Screen.width, Screen.height), Message);
   }

   public static string Message
   {
      get { return _message; }
      set
      {
         _lines++;
         _message += "\n" + _lines + ": " + value;
         // Beyond 40 entries, only the last 40 split lines stay, each stripped up to its first
         // space and renumbered; the 41st entry leaves them numbered 1 to 40.
         if (kMaxLines < _lines) {
            string[] lines = _message.Split(new char[]{'\n'});
            _message = (_lines - kMaxLines) + ": " + lines[lines.Length-kMaxLines].Substring(lines[lines.Length-kMaxLines].IndexOf(' ')+1);
            for (int i = lines.Length - kMaxLines + 1; i < lines.Length; i++) {
               _message += "\n" + (_lines - (lines.Length - i)) + ": " + lines[i].Substring(lines[i].IndexOf(' ')+1);
            }
         }
      }
   }
}
