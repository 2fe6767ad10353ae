/*
 * Hashes selected sections of the module's own PE image and calls FailFast when the result differs
 * from a word stored at the end of one of those sections.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

internal class IntegrityChecker
{
	internal unsafe static void VerifyImage()
	{
		Module module = typeof(IntegrityChecker).Module;
		byte* image = (byte*)(void*)Marshal.GetHINSTANCE(module);
		// A handle of -1 means the module has no image base to read, so the check is skipped.
		if ((nint)image == -1)
		{
			return;
		}
		string moduleName = module.FullyQualifiedName;
		// A name starting with '<' marks a module loaded from bytes, whose image keeps file
		// layout.
		bool flatLayout = moduleName.Length > 0 && moduleName[0] == '<';
		byte* header = image + *(uint*)(image + 60);
		ushort sectionCount = *(ushort*)(header + 6);
		ushort optionalHeaderSize = *(ushort*)(header + 20);
		uint* section = (uint*)(header + 24 + optionalHeaderSize);
		uint hash0 = 1797289417u;
		uint hash1 = 527240612u;
		uint hash2 = 838045893u;
		uint hash3 = 1649158496u;
		uint stored = 0u;
		for (int index = 0; index < sectionCount; index++)
		{
			// Each 40-byte section header is read as ten uints: the two name words form the tag,
			// and 2 + 8 words are skipped per entry.
			uint tag = section[0] * section[1];
			section += 2;
			if (tag == 2381882584u || tag == 1118119882u)
			{
				uint wordCount = *section >> 2;
				// After the name, section[1] is the virtual address and section[3] the raw-data
				// file offset, chosen by layout.
				uint offset = flatLayout ? section[3] : section[1];
				uint* data = (uint*)(image + offset);
				if (tag == 2381882584u)
				{
					data += 2;
					wordCount -= 2u;
					// In this section two leading words and the trailing 27 are left out of the
					// hash.
					wordCount -= 27u;
				}
				for (uint word = 0u; word < wordCount; word++)
				{
					uint value = *data++;
					uint next = (hash0 ^ value) + (hash1 + hash2) + hash3;
					hash0 = hash1;
					hash1 = hash2;
					hash2 = hash3;
					hash3 = next;
				}
				if (tag == 2381882584u)
				{
					// Of the 27 excluded words only the last survives as the expected hash.
					for (uint word = 0u; word < 27u; word++)
					{
						stored = *data++;
					}
				}
			}
			section += 8;
		}
		if (stored != hash3)
		{
			IntegrityChecker.FailFast();
		}
	}

	internal static void FailFast()
	{
		Environment.FailFast(null);
	}
}
