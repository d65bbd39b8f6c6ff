// Stand-in for UnityEngine.TextAsset: an asset holding text (a blank placeholder unless given its text).
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		string content = "";

		public TextAsset() { }
		public TextAsset(string text) { content = text ?? ""; }

		public string text { get { return content; } }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(content); } }
		public override string ToString() { return content; }
	}
}
