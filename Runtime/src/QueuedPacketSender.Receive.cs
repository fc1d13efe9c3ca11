internal partial class QueuedPacketSender
{
    private bool _isDisconnected;
    private byte[] _encryptedPart = [];

    /// <summary>
    /// A wrapped session counts as connected until its Disconnected event, and again after
    /// Connected.
    /// </summary>
    private bool IsConnected()
    {
        return !Disposed && !_isDisconnected;
    }

    protected override void OnConnected()
    {
        _isDisconnected = false;
    }

    /// <summary>
    /// Queues received bytes for the dispatch worker and wakes it, starting one if none runs. With
    /// a cipher, the bytes are 2-byte length-prefixed encrypted packets (as TrySend writes them);
    /// only whole packets are decrypted and queued, a partial one waits for the next bytes.
    /// </summary>
    private void AddBytesToSendingBufferQueue(byte[] bytes)
    {
        using (_sentBlocksLock.EnterScope())
        {
            if (HasCipher())
            {
                byte[] data = [.. _encryptedPart, .. bytes];
                int position = 0;
                while (data.Length - position >= 2 && data.Length - position - 2 >= BitConverter.ToUInt16(data, position))
                {
                    int length = BitConverter.ToUInt16(data, position);
                    _sentBlocksQueue.Enqueue(Cipher.DecryptData(data, position + 2, length));
                    position += 2 + length;
                }
                _encryptedPart = data[position..];
            }
            else
            {
                _sentBlocksQueue.Enqueue(bytes);
            }

            if (_sendThread is null || _sendThread.IsStopping)
            {
                RaiseUdpBlockJsonHandlerAsync();
            }
        }
        _sendThread?.Signal.Set();
    }
}

/// <summary>
/// Sender of the VPN packets of a relayed peer connection.
/// </summary>
internal sealed class VpnPacketSender(IRemoteSession inner, bool ownsSession) : QueuedPacketSender(inner);
