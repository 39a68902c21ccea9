/*
 * Plays a named .wav clip from the 音频 folder under Engineering.StartupPath through one shared
 * SoundPlayer, and does nothing when the file is absent.
 */
using System.IO;
using System.Media;
using System.Windows.Forms;

using Cherry;

namespace WallColumn.操作
{
    class Player
    {
        static SoundPlayer player = new SoundPlayer();
        public static void Play(string txt)
        {

            string path = Engineering.StartupPath + @"音频\" + txt + ".wav";
            if(File.Exists(path))
            {
                player.SoundLocation = path;
                player.LoadAsync();
                player.Play();
            }
        }
    }
}
