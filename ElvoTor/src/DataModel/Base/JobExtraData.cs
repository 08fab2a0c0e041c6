using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace ElvoTor.DataModel.Base
{
    /// <summary>
    /// Extra data stored with a job as bytes. Each kind writes and reads itself whole through
    /// Serializer.
    /// </summary>
    [Serializable]
    public abstract class JobExtraData
    {
        protected static readonly BinaryFormatter Serializer = new BinaryFormatter();

        public abstract byte[] Serialize();

        public abstract void Deserialize(byte[] data);
    }
}
