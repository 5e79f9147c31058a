/*
 * Holds a bounded history of pixel byte-array snapshots in a fixed-size ring buffer that can be
 * stepped back and forward. ArrayStack tracks the slot of the newest entry, a cursor slot and a
 * live count capped at capacity. push drops anything past the cursor before appending, getPrevious
 * and getNext move the cursor, and pop removes the newest entry. Entries are copied through
 * ByteArraySet.Clone on the way in and out, so callers never share arrays with stored snapshots.
 */
using System;

namespace CClouds
{
	#region Serializable ByteArraySet Class
	[Serializable]
	public class ByteArraySet
	{
		public byte[] pixels;

		public object Clone()
		{
			ByteArraySet obj = new ByteArraySet();
			// Copies the array so the clone and the original never share pixel storage; a null
			// array stays null.
			obj.pixels = pixels == null ? null : (byte[])pixels.Clone();

			return obj;
		}
	}
	#endregion

	#region ArrayStack Class
	public class ArrayStack
	{
		#region Attributes
		private ByteArraySet[] fArrayStack;
		private int fItemCount;
		/// <summary>
		/// Slot of the newest entry; -1 until the first push.
		/// </summary>
		private int fMaxStackIndex = -1;
		/// <summary>
		/// Slot the caller has navigated to; it trails fMaxStackIndex after getPrevious.
		/// </summary>
		private int fCurrentIndex = -1;
		#endregion

		#region Constructor
		public ArrayStack(int stackSize)
		{
			fArrayStack = new ByteArraySet[stackSize];
		}
		#endregion

		#region Public Methodes
		public void clear()
		{
			for (int loop = 0; loop < fArrayStack.Length; loop++)
			{
				if (fArrayStack[loop] != null)
				{
					fArrayStack[loop].pixels = null;
					fArrayStack[loop] = null;
				}
			}
			fMaxStackIndex = -1;
			fCurrentIndex = -1;
			fItemCount = 0;
		}

		public void push(ByteArraySet entry)
		{
			if (entry == null) return;

			// When the cursor sits behind the newest entry, the entries after it are dropped by
			// walking the top back to the cursor. Their slots are only released when later
			// overwritten.
			if (fMaxStackIndex != fCurrentIndex)
			{
				while (fMaxStackIndex != fCurrentIndex)
				{
					decIndex(ref fMaxStackIndex);
					decCount(ref fItemCount);
				}
			}

			incIndex(ref fMaxStackIndex);
			incIndex(ref fCurrentIndex);
			// Count saturates at capacity. With capacity 3, a fourth push moves the top to slot 0,
			// overwrites the oldest entry and leaves the count at 3.
			incCount(ref fItemCount);

			if (fArrayStack[fMaxStackIndex] != null)
			{
				fArrayStack[fMaxStackIndex].pixels = null;
				fArrayStack[fMaxStackIndex] = null;
			}
			fArrayStack[fMaxStackIndex] = entry.Clone() as ByteArraySet;
		}

		public bool getPrevious(out ByteArraySet entry)
		{
			entry = null;

			if (!prevPossible()) return false;

			int index = fCurrentIndex;
			decIndex(ref index);

			entry = fArrayStack[index].Clone() as ByteArraySet;

			fCurrentIndex = index;

			return true;
		}

		public bool prevPossible()
		{
			if (fCurrentIndex == -1) return false;

			int index = fCurrentIndex;

			decIndex(ref index);

			// Stepping back onto the top means there is no older slot, as with capacity 1.
			if (index == fMaxStackIndex) return false;

			// Counts the steps from the candidate slot forward to the top; the candidate is live
			// only if that distance is below the count. With capacity 5 and items in slots 0 to 2,
			// cursor 2 gives index 1 at distance 1, allowed. Cursor 0 gives index 4 at distance 3,
			// refused.
			int count = 0;
			int argIndex = index;
			do
			{
				incIndex(ref argIndex);
				count++;
			} while (fMaxStackIndex != argIndex);

			if (count >= fItemCount) return false;

			if (fArrayStack[index] == null)
				return false;

			return true;
		}

		public bool getNext(out ByteArraySet entry)
		{
			entry = null;

			if (!nextPossible()) return false;

			int index = fCurrentIndex;
			incIndex(ref index);

			entry = fArrayStack[index].Clone() as ByteArraySet;

			fCurrentIndex = index;

			return true;
		}

		public bool nextPossible()
		{
			if (fCurrentIndex == -1) return false;

			// Forward moves are allowed whenever the cursor is behind the top; the count is not
			// checked here.
			if (fCurrentIndex == fMaxStackIndex) return false;

			return true;
		}

		public bool pop(out ByteArraySet entry)
		{
			entry = null;

			if (fItemCount == 0) return false;

			if (fArrayStack[fMaxStackIndex] == null)
				return false;

			entry = fArrayStack[fMaxStackIndex].Clone() as ByteArraySet;
			decIndex(ref fMaxStackIndex);
			decCount(ref fItemCount);
			// The cursor is pulled to the new top even if it had been moved back.
			fCurrentIndex = fMaxStackIndex;
			return true;
		}

		/// <summary>
		/// index is a raw ring slot, not an offset from the cursor. An index outside the array or
		/// an empty slot throws inside the try and yields false.
		/// </summary>
		public bool getItemAtIndex(int index, out ByteArraySet entry)
		{
			entry = null;

			try
			{
				entry = fArrayStack[index].Clone() as ByteArraySet;
			}
			catch
			{
				return false;
			}
			return true;
		}
		#endregion

		#region Private Methodes
		private void incIndex(ref int index)
		{
			index = index + 1;
			if (index > (fArrayStack.Length - 1))
				index = 0;
		}

		private void decIndex(ref int index)
		{
			index = index - 1;
			if (index < 0)
				index = fArrayStack.Length - 1;
		}

		private void incCount(ref int count)
		{
			count = count + 1;
			if (count > fArrayStack.Length)
				count = fArrayStack.Length;
		}

		private void decCount(ref int count)
		{
			count = count - 1;
			if (count < 0)
				count = 0;
		}
		#endregion

		#region Access Methodes
		public bool IsEmpty
		{
			get
			{
				if (fItemCount == 0) return true;
				return false;
			}
		}

		public int getMaxStackIndex()
		{
			return fMaxStackIndex;
		}

		public int getCurrentIndex()
		{
			return fCurrentIndex;
		}

		public int getAddCount()
		{
			return fItemCount;
		}
		#endregion
	}
	#endregion

}
