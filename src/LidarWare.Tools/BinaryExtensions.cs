/*
 * Both directions go through a MemoryStream, with BinaryWriter writing each float in array order
 * and BinaryReader reading them back one by one, so ToFloatArray restores what ToBinary packed.
 */
using System.Data.Linq;
using System.IO;

namespace LidarWare.Tools
{
    /// <summary>
    /// Packs float arrays into Binary values as 4 little-endian bytes per float, and back.
    /// </summary>
    public static class BinaryExtensions
    {
        public static Binary ToBinary(this float[] values)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                foreach (float v in values) writer.Write(v);
                return new Binary(stream.ToArray());
            }
        }

        public static float[] ToFloatArray(this Binary data)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(data.ToArray()));
            // The count is the byte length divided by 4, and any trailing bytes are dropped: 10
            // bytes give 2 floats.
            float[] values = new float[data.Length / 4];
            for (int i = 0; i < values.Length; i++) values[i] = reader.ReadSingle();
            return values;
        }
    }
}
