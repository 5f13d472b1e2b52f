// Stand-in for the platform's share sheet (the phone's native "share" dialog), a host that is not
// rebuilt: it reports what it was handed, prints a line and keeps the last shared item for tests.
using System;

namespace Share
{
	/// <summary>
	/// What was handed to the share sheet: the text and the recording's frame count.
	/// </summary>
	public class SharedItem
	{
		public string text;
		public int frames;
	}

	/// <summary>
	/// The share sheet: Open hands it a recording and a text.
	/// </summary>
	public static class ShareSheet
	{
		public static SharedItem lastShared;

		public static void Open(int frames, string text)
		{
			lastShared = new SharedItem();
			lastShared.text = text;
			lastShared.frames = frames;
			Console.WriteLine("Share: " + text + " (" + frames + " frames)");
		}
	}
}
