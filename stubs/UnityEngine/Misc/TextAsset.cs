// Stand-in for the Unity engine: UnityEngine.TextAsset, a text or binary file of the game's data.
// The byte[] constructor lets Resources and the host program hand over a file's contents.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }

        public byte[] bytes { get { return (byte[])data.Clone(); } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public override string ToString() { return text; }
    }
}
