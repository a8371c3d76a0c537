using System;
using UnityEngine;

namespace GFContextLib
{
    /// <summary>
    /// Calls back on every key or button press while its context is entered.
    /// </summary>
    public class AnyKey : GFContextComponent
    {
        private readonly Action _onKey;

        public AnyKey(Action aOnKey)
            : base(new ActionTaskCount(0, 0, 0, 0, 0, 0), GFContextRunScope.eRunWhenEntered)
        {
            _onKey = aOnKey;
        }

        protected override void Run(float aDeltaTime)
        {
            if (Input.anyKeyDown && _onKey != null)
            {
                _onKey();
            }
        }
    }
}
