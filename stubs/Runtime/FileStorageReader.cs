// Stand-in for the device tag store of the product's own Linux devices (a device that is not
// here). A generic Linux host has no tag store, so every field reads as absent; the device id
// then comes from the OS machine id (MachineId).
internal sealed class FileStorageReader : IPayloadCodec
{
    public byte[] Encode(CodecInput input) => null;

    public void Dispose()
    {
    }
}
