// Stand-in for Unity's WWW over file:// URLs: reads the file at once; images only give their size to a texture.
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        private byte[] bytes;

        public WWW(string url)
        {
            // Other URLs are read as local paths; Unity's WWW fetches http and https URLs over the
            // network.
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            if (File.Exists(path))
            {
                bytes = File.ReadAllBytes(path);
            }
        }

        /// <summary>
        /// Always done at once; Unity's WWW keeps waiting until the download finishes.
        /// </summary>
        public override bool keepWaiting => false;

        // Unity frees the download's native buffers; here the read bytes are let go.
        public void Dispose()
        {
            bytes = null;
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (bytes == null)
            {
                return;
            }
            if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                texture.Resize(BigEndian(16, 4), BigEndian(20, 4));
                return;
            }
            if (bytes.Length < 4 || bytes[0] != 0xFF || bytes[1] != 0xD8)
            {
                return;
            }
            int i = 2;
            while (i + 9 < bytes.Length && bytes[i] == 0xFF)
            {
                byte marker = bytes[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    texture.Resize(BigEndian(i + 7, 2), BigEndian(i + 5, 2));
                    return;
                }
                i += 2 + BigEndian(i + 2, 2);
            }
        }

        private int BigEndian(int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | bytes[offset + i];
            }
            return value;
        }
    }
}
