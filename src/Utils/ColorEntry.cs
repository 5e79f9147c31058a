/*
 * A named colour with byte red, green and blue channels.
 */
using System;

namespace CClouds
{
	public class ColorEntry
	{
		public String Name;
		public byte r, g, b;

		public ColorEntry()
		{
			Name = "";
			r = g = b = 0;
		}
	}
}
