// Stand-in for the Unity engine: ImageConversion (PNG size header only; no pixels).
using System;

namespace UnityEngine
{
    public static class ImageConversion
    {
        static readonly byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            byte[] png = new byte[33];
            signature.CopyTo(png, 0);
            png[11] = 13;
            "IHDR"u8.CopyTo(png.AsSpan(12));
            WriteInt(png, 16, tex.width);
            WriteInt(png, 20, tex.height);
            png[24] = 8;
            png[25] = 6;
            return png;
        }

        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            return LoadImage(tex, data, false);
        }

        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            if (data.Length >= 24 && data.AsSpan(0, 8).SequenceEqual(signature) && data.AsSpan(12, 4).SequenceEqual("IHDR"u8))
            {
                tex.w = ReadInt(data, 16);
                tex.h = ReadInt(data, 20);
            }
            // Any non-empty data gives true here, even when it is not a PNG, where Unity returns
            // false for data it cannot decode; EncodeToPNG writes only a header and no pixels.
            return true;
        }

        static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static int ReadInt(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
    }
}
