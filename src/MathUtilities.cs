/// <summary>
/// Checksums.
/// </summary>
public static class MathUtilities
{
	static uint[] s_crcTable;

	/// <summary>
	/// The standard CRC-32 (the zlib one) of the first size bytes of data, continued from crc (0 to
	/// start), so Crc32(Crc32(0, a), b) equals Crc32(0, a + b).
	/// </summary>
	public static uint Crc32(uint crc, byte[] data, int size)
	{
		if (s_crcTable == null)
		{
			s_crcTable = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint c = i;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				s_crcTable[i] = c;
			}
		}

		crc = ~crc;
		for (int i = 0; i < size; i++)
			crc = s_crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
		return ~crc;
	}
}
