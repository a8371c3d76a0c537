/*
 * In-memory BinaryFormatter round trip. ClassA, which nests two ClassB instances, is serialized to
 * a MemoryStream, deserialized from that stream's buffer and compared with the original by
 * ToString output, and the result is logged as success or failure.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

namespace Test
{
    [Serializable]
    public class ClassA
    {
        public ClassB classB;
        /// <summary>
        /// Private fields are serialized too, because BinaryFormatter writes every field of a
        /// [Serializable] type that is not marked NonSerialized.
        /// </summary>
        private ClassB _classB;
        public Int32 i = 1;
        public Single f = 1;
        public String s = "StringTest1";
        public Int32[] array_i = { 1, 2, 3, 4 };
        private Int32 _i = -1;
        private Single _f = -1;
        private String _s = "StringTest2";
        private Int32[] _array_i = { -1, -2, -3, -4 };

        public ClassA()
        {
            this.classB = new ClassB(4);
            this._classB = new ClassB(5);
        }

        public override String ToString()
        {
            return this.i.ToString() + this.f.ToString() + this.s.ToString() + this.array_i.ToString() +
                this.classB.ToString() +
                this._i.ToString() + this._f.ToString() + this._s.ToString() + this._array_i.ToString() +
                this._classB.ToString();
        }
    }

    [Serializable]
    public class ClassB
    {
        private Int32 _var;
        public Int32 i = 2;
        public Single f = 2;
        public String s = "StringTest3";
        public Int32[] array_i = { 8, 7, 6, 5 };
        private Int32 _i = -2;
        private Single _f = -2;
        private String _s = "StringTest2";
        private Int32[] _array_i = { 7, 6, 5, 4 };

        /// <summary>
        /// No parameterless constructor is needed, since BinaryFormatter recreates objects without
        /// calling constructors.
        /// </summary>
        public ClassB(Int32 var)
        {
            this._var = var;
        }

        public override String ToString()
        {
            return this.i.ToString() + this.f.ToString() + this.s.ToString() + this.array_i.ToString() +
                this._i.ToString() + this._f.ToString() + this._s.ToString() + this._array_i.ToString() + this._var.ToString();
        }
    }

    public class SerializationTest
    {
        public SerializationTest()
        {
        }

        public void Test()
        {
            ClassA a = new ClassA();

            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            formatter.Serialize(ms, a);
            // GetBuffer returns the whole internal buffer, which can be longer than the written
            // data. Deserialization stops at the end of the object graph, so the unused trailing
            // bytes are never read.
            Byte[] bytes = ms.GetBuffer();

            MemoryStream read_ms = new MemoryStream(bytes);
            ClassA b = (ClassA)formatter.Deserialize(read_ms);

            // Array fields contribute only their type name, so array contents take no part in this
            // check.
            if (a.ToString().Equals(b.ToString()))
            {
                Debug.Log("Serialization succeeded");
            }
            else
            {
                Debug.Log("Serialization failed");
            }
        }
    }
}
