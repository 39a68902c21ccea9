// Stand-in for the System.Speech synthesizer: there is no voice here, so prompts are queued and cancelled silently.
using System.Collections.Generic;

namespace System.Speech.Synthesis
{
    public class SpeechSynthesizer
    {
        readonly List<string> queued = new List<string>();

        public void SpeakAsync(string textToSpeak) { queued.Add(textToSpeak); }
        public void SpeakAsyncCancelAll() { queued.Clear(); }
    }
}
