/*
 * Packs the state of registered objects into a fixed 1024-byte buffer and carries it over a Unity
 * NetworkView on each serialization tick. The writing side picks the objects that are due, using a
 * per-object skip counter. It writes a count byte, then for each object a header byte holding its
 * type and number, followed by the object's own payload. The reading side copies the stream back
 * into the same buffer and hands each payload to the matching registered object, or to that type's
 * static FlushStreamData, then records latency. _stateSyncedObjects and _syncSkipRemaining are
 * parallel lists whose indexes must stay aligned.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Game
{
    public class StateSyncNetworkView : MonoBehaviour
    {
        /// <summary>
        /// The whole buffer is exchanged every tick, so all payloads of one tick together must fit
        /// in this many bytes.
        /// </summary>
        private const uint _kWorkBufferByteSize = 1024;
        
        [SerializeField] private NetworkView _networkView;
        
        private List<IStateSyncedObject> _stateSyncedObjects;
        /// <summary>
        /// Ticks still to skip for the object at the same index in _stateSyncedObjects.
        /// </summary>
        private List<int> _syncSkipRemaining;
        private byte[] _workBuffer;
        
        /// <summary>
        /// Seconds between the sender's timestamp and local Network.time for the last state
        /// received.
        /// </summary>
        public double Latency { get; private set; }
        
        private void Awake()
        {
            _stateSyncedObjects = new List<IStateSyncedObject>();
            _syncSkipRemaining = new List<int>();
            _workBuffer = new byte[_kWorkBufferByteSize];
            Latency = 0;
        }

        /// <summary>
        /// Once these are null, RemoveStateSyncedObject returns without touching the lists.
        /// </summary>
        private void OnDestroy()
        {
            _stateSyncedObjects = null;
            _syncSkipRemaining = null;
            _workBuffer = null;
        }

        public void SetGroup(MultiplayerManager.Group group)
        {
            _networkView.group = (int) group;
        }

        public void ClearNetworkView()
        {
            _networkView.viewID = NetworkViewID.unassigned;
        }

        /// <summary>
        /// Sending for the view's group is enabled only when the barrier identified by barrierId
        /// invokes OnSetNetworkViewIDBarrier, not when the ID is assigned.
        /// </summary>
        public void SetNetworkViewID(NetworkViewID networkViewID, MultiplayerManager.BarrierId barrierId)
        {
            _networkView.viewID = networkViewID;
            MultiplayerManager.NewBarrier(barrierId, OnSetNetworkViewIDBarrier);
        }

        private void OnSetNetworkViewIDBarrier(object data)
        {
            Network.SetSendingEnabled(_networkView.group, true);
        }

        /// <summary>
        /// A new object starts with a zero counter, so it is sent on the next writing tick that
        /// finds it requiring sync.
        /// </summary>
        public void AddStateSyncedObject(IStateSyncedObject stateSyncedObject)
        {
            _stateSyncedObjects.Add(stateSyncedObject);
            _syncSkipRemaining.Add(0);
        }

        /// <summary>
        /// The object must be registered, because IndexOf returns -1 otherwise and RemoveAt then
        /// throws ArgumentOutOfRangeException. Removing at the same index from both lists keeps
        /// them aligned.
        /// </summary>
        public void RemoveStateSyncedObject(IStateSyncedObject stateSyncedObject)
        {
            if (_stateSyncedObjects != null)
            {
                int index = _stateSyncedObjects.IndexOf(stateSyncedObject);
                _stateSyncedObjects.RemoveAt(index);
                if (_syncSkipRemaining != null)
                {
                    _syncSkipRemaining.RemoveAt(index);
                }
            }
        }

        private void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
        {
            if (stream.isWriting)
            {
                Serialize();

                // Each byte goes out through BitStream's char overload. The full buffer is sent,
                // including bytes past the current payload.
                for (int i = 0; i < _workBuffer.Length; i++)
                {
                    char c = (char)_workBuffer[i];
                    stream.Serialize(ref c);
                }
            }
            else
            {
                // The reader mirrors the writer exactly, one char per buffer byte, before
                // Deserialize parses the buffer.
                for (int i = 0; i < _workBuffer.Length; i++)
                {
                    char c = '\0';
                    stream.Serialize(ref c);
                    _workBuffer[i] = (byte)c;
                }

                Deserialize();
                Latency = Network.time - info.timestamp;
            }
        }

        /// <summary>
        /// Returns the number of payload bytes written. With StateSyncSkipPerUpdate set to 2, an
        /// object is sent on tick 1 (counter set to 2), skipped on ticks 2 and 3 (counter 2 to 1,
        /// then 1 to 0), and sent again on tick 4. An object that stops requiring sync has its
        /// counter reset to 0, so it goes out on the first tick it requires sync again.
        /// </summary>
        private int Serialize()
        {
            List<IStateSyncedObject> stateSyncedObjectsToSync = new List<IStateSyncedObject>();
            for (int i = 0; i < _stateSyncedObjects.Count; i++)
            {
                IStateSyncedObject stateSyncedObject = _stateSyncedObjects[i];
                if (stateSyncedObject.StateSyncRequired)
                {
                    if (_syncSkipRemaining[i] <= 0)
                    {
                        stateSyncedObjectsToSync.Add(stateSyncedObject);
                        _syncSkipRemaining[i] = stateSyncedObject.StateSyncSkipPerUpdate;
                    }
                    else
                    {
                        _syncSkipRemaining[i]--;
                    }
                }
                else
                {
                    _syncSkipRemaining[i] = 0;
                }
            }

            MemoryStream memoryStream = new MemoryStream(_workBuffer);
            BinaryWriter writer = new BinaryWriter(memoryStream);
            // The count is a single byte, so 256 objects in one tick would be written as 0.
            writer.Write((byte)stateSyncedObjectsToSync.Count);
            for (int i = 0; i < stateSyncedObjectsToSync.Count; i++)
            {
                IStateSyncedObject stateSyncedObject = stateSyncedObjectsToSync[i];
                byte b = 0;
                eStateSyncedObjectType type = stateSyncedObject.StateSyncedObjectType;
                int number = stateSyncedObject.StateSyncedObjectNumber;
                
                // Header byte: the type goes in the high four bits and the number in the low four,
                // so both must lie in 0 to 15. Type 3 and number 5 give 0x35. A number above 15
                // would overwrite type bits.
                b = (byte) ((int) type);
                b <<= 4;
                b |= (byte)number;

                writer.Write(b);
                // The MemoryStream wraps _workBuffer at a fixed size, so a payload that runs past
                // its end throws NotSupportedException.
                stateSyncedObject.SerializeNetworkView(writer);
            }

            int size = (int) memoryStream.Position;
            writer.Close();
            memoryStream.Dispose();
            stateSyncedObjectsToSync.Clear();
            stateSyncedObjectsToSync = null;

            return size;
        }
        
        private void Deserialize()
        {
            MemoryStream memoryStream = new MemoryStream(_workBuffer);
            BinaryReader reader = new BinaryReader(memoryStream);

            byte numItemsToRead = reader.ReadByte();
            for (int i = 0; i < numItemsToRead; i++)
            {
                byte b = reader.ReadByte();
                // Splits the header written by Serialize, so 0x35 yields number 5 and type 3.
                int number = b & 0xF;
                b = (byte) (b >> 4);

                eStateSyncedObjectType type = (eStateSyncedObjectType) (b & 0xF);
                
                bool gotFromStateSyncedObjects = false;
                // Every registered object with this type and number reads from the reader in turn.
                for (int j = 0; j < _stateSyncedObjects.Count; j++)
                {
                    IStateSyncedObject stateSyncedObject = _stateSyncedObjects[j];
                    if (stateSyncedObject.StateSyncedObjectType == type && stateSyncedObject.StateSyncedObjectNumber == number)
                    {
                        stateSyncedObject.DeserializeNetworkView(reader, number);
                        gotFromStateSyncedObjects = true;
                    }
                }

                // With no matching object, the payload still has to be consumed. Otherwise the
                // next header would be read from the middle of this payload.
                if (!gotFromStateSyncedObjects)
                {
                   FlushDataFromBuffer(type, number, reader);
                }
            }

            reader.Close();
            memoryStream.Dispose();
        }

        /// <summary>
        /// Each type's FlushStreamData must read exactly as many bytes as that type's
        /// SerializeNetworkView writes. A type without a case here consumes nothing.
        /// </summary>
        private void FlushDataFromBuffer(eStateSyncedObjectType objectType, int objectNumber, BinaryReader reader)
        {
            switch (objectType)
            {
                case eStateSyncedObjectType.Baseball:
                    Baseball.FlushStreamData(reader);
                    break;
                case eStateSyncedObjectType.Camera:
                    CameraManager.FlushStreamData(reader);
                    break;
                case eStateSyncedObjectType.Fielder:
                    Fielder.FlushStreamData(objectNumber, reader);
                    break;
                case eStateSyncedObjectType.Runner:
                    Runner.FlushStreamData(reader);
                    break;
                case eStateSyncedObjectType.Umpire:
                    Character.FlushStreamData(reader);
                    break;
                case eStateSyncedObjectType.BallGameModel:
                    BallGameModel.FlushStreamData(reader);
                    break;
            }
        }
    }
}
