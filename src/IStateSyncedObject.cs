/*
 * A network-synced object that writes and reads its state as binary and reports whether it needs a
 * sync, its type, its number and its skip per update.
 */
using System.IO;

public interface IStateSyncedObject
{
    void SerializeNetworkView(BinaryWriter writer);

    void DeserializeNetworkView(BinaryReader reader, int number);

    bool StateSyncRequired { get; }

    eStateSyncedObjectType StateSyncedObjectType { get; }

    int StateSyncedObjectNumber { get; }

    int StateSyncSkipPerUpdate { get; }
}
