/*
 * Declares one method that returns a Unity SystemLanguage value.
 */
using UnityEngine;

namespace Game
{
    public interface ILanguage
    {
        SystemLanguage Get();
    }
}
