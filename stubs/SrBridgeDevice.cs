// Device stand-in: an in-memory SR bridge in place of the real device, which can't be had. It holds
// its memory banks (all zero at the start), returns the stored bytes on a read and stores a write
// only while that bank is unlocked.
using System;
using System.Collections.Generic;
using CommLayer;
using NetworkLayout;

namespace DeviceStandIn
{
    public class SrBridgeDevice : ICommunicationManager
    {
        private const int BANK_SIZE = 256;

        private readonly Dictionary<ushort, byte[]> _banks = new Dictionary<ushort, byte[]>();
        private readonly HashSet<ushort> _unlockedBanks = new HashSet<ushort>();

        public SrBridgeDevice(params ushort[] banks)
        {
            foreach (ushort bank in banks)
            {
                _banks.Add(bank, new byte[BANK_SIZE]);
            }
        }

        public byte[] ReadMemoryBank(NetworkNode node, ushort bank, int offset, int length)
        {
            byte[] data = new byte[length];
            Array.Copy(_banks[bank], offset, data, 0, length);
            return data;
        }

        public void WriteMemoryBank(NetworkNode node, ushort bank, int offset, byte[] data)
        {
            if (!_unlockedBanks.Contains(bank))
            {
                throw new InvalidOperationException("Memory bank " + bank + " is locked.");
            }
            Array.Copy(data, 0, _banks[bank], offset, data.Length);
        }

        public void UnlockMemoryBank(NetworkNode node, ushort bank)
        {
            _unlockedBanks.Add(bank);
        }

        public void LockMemoryBank(NetworkNode node, ushort bank)
        {
            _unlockedBanks.Remove(bank);
        }
    }
}
