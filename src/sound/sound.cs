/*
 * Plays a wave file asynchronously through the Windows CE PlaySound function in coredll, so the
 * caller does not wait for the sound to finish.
 */
using System;
using System.Runtime.InteropServices;

namespace sound
{
 class Helpers
 {
  [DllImport("coredll")]
  public extern static bool PlaySound(string szSound, IntPtr hMod, PlaySoundFlags flags);
  [Flags]
  public enum PlaySoundFlags : int
  {
   SND_SYNC        = 0x0000,
   SND_ASYNC       = 0x0001,
   SND_NODEFAULT   = 0x0002,
   SND_MEMORY      = 0x0004,
   SND_LOOP        = 0x0008,
   SND_NOSTOP      = 0x0010,
   SND_NOWAIT      = 0x00002000,
   SND_ALIAS       = 0x00010000,
   SND_ALIAS_ID    = 0x00110000,
   SND_FILENAME    = 0x00020000,
   SND_RESOURCE    = 0x00040004
  }
 }


 public class Sound
 {
  public static void Play(string strFileName)
  {
   
   // SND_FILENAME makes the string a file path; the returned success flag is ignored.
   Helpers.PlaySound(strFileName, IntPtr.Zero, Helpers.PlaySoundFlags.SND_ASYNC | 
    Helpers.PlaySoundFlags.SND_FILENAME);
  }
 }
}
