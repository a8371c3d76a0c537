/*
 * Serializable fixtures for the save-object test. A holds public and private fields of several
 * types plus two B instances, and both classes override ToString to join their fields so that two
 * objects can be compared as strings.
 */
using System;

namespace Test
{
    [Serializable]
    public class ClassSaveObjectTestA
    {
        public ClassSaveObjectTestB classB;
        private ClassSaveObjectTestB _classB;
        public Int32 i = 1;
        public Single f = 1;
        public String s = "StringTest1";
        public Int32[] array_i = { 1, 2, 3, 4 };
        private Int32 _i = -1;
        private Single _f = -1;
        private String _s = "StringTest2";
        private Int32[] _array_i = { -1, -2, -3, -4 };

        public ClassSaveObjectTestA()
        {
            this.classB = new ClassSaveObjectTestB(4);
            // The constructor arguments 4 and 5 make the two B instances differ in the string.
            this._classB = new ClassSaveObjectTestB(5);
        }

        /// <summary>
        /// Int32[].ToString gives only the type name, so array contents do not affect the
        /// comparison.
        /// </summary>
        public override String ToString()
        {
            return this.i.ToString() + this.f.ToString() + this.s.ToString() + this.array_i.ToString() +
                this.classB.ToString() +
                this._i.ToString() + this._f.ToString() + this._s.ToString() + this._array_i.ToString() +
                this._classB.ToString();
        }
    }

    [Serializable]
    public class ClassSaveObjectTestB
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

        public ClassSaveObjectTestB(Int32 var)
        {
            this._var = var;
        }

        public override String ToString()
        {
            return this.i.ToString() + this.f.ToString() + this.s.ToString() + this.array_i.ToString() +
                this._i.ToString() + this._f.ToString() + this._s.ToString() + this._array_i.ToString() + this._var.ToString();
        }
    }
}
