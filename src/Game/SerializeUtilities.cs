using System.IO;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Writes vectors and rotations to the network stream in compressed form.
    /// </summary>
    public static class SerializeUtilities
    {
        /// <summary>
        /// Each component in [-max, max] as a short.
        /// </summary>
        public static void SerializeCompressedVector3(BinaryWriter writer, Vector3 value, float max)
        {
            writer.Write(FloatCompression.FloatToShort(value.x, max));
            writer.Write(FloatCompression.FloatToShort(value.y, max));
            writer.Write(FloatCompression.FloatToShort(value.z, max));
        }

        public static Vector3 DeserializeCompressedVector3(BinaryReader reader, float max)
        {
            float x = FloatCompression.ShortToFloat(reader.ReadInt16(), max);
            float y = FloatCompression.ShortToFloat(reader.ReadInt16(), max);
            float z = FloatCompression.ShortToFloat(reader.ReadInt16(), max);
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// The four components of the unit quaternion, each in [-1, 1] as a short.
        /// </summary>
        public static void SerializeCompressedQuaternion(BinaryWriter writer, Quaternion value)
        {
            writer.Write(FloatCompression.FloatToShort(value.x, 1.0f));
            writer.Write(FloatCompression.FloatToShort(value.y, 1.0f));
            writer.Write(FloatCompression.FloatToShort(value.z, 1.0f));
            writer.Write(FloatCompression.FloatToShort(value.w, 1.0f));
        }

        public static Quaternion DeserializeCompressedQuaternion(BinaryReader reader)
        {
            float x = FloatCompression.ShortToFloat(reader.ReadInt16(), 1.0f);
            float y = FloatCompression.ShortToFloat(reader.ReadInt16(), 1.0f);
            float z = FloatCompression.ShortToFloat(reader.ReadInt16(), 1.0f);
            float w = FloatCompression.ShortToFloat(reader.ReadInt16(), 1.0f);
            return new Quaternion(x, y, z, w);
        }
    }
}
