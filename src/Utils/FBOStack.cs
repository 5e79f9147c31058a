/*
 * Keeps a bounded history of framebuffer objects in a fixed-size ring buffer, using the same
 * newest-slot, cursor and capped-count bookkeeping as the byte-array history. Push stores a new
 * PtFBO built by CreateBuffer from the caller's buffer. GetPrevious, GetNext, Pop and
 * GetBitmapAtIndex each return a separate PtFBO built the same way. Stored buffers are freed with
 * ReleaseBuffer when cleared or overwritten.
 */
using System.Runtime.Serialization.Formatters.Binary;
using Powertek.OpenGl;

namespace CClouds
{
	public class FBOStack
	{
		#region Attributes

		private PtFBO[] _fboStack;
		private int _itemCount;
		private int _maxStackIndex = -1;
		private int _currentIndex = -1;

		#endregion Attributes

		#region Constructor

		public FBOStack(int stackSize)
		{
			_fboStack = new PtFBO[stackSize];
		}

		#endregion Constructor

		#region Public Methodes

		public void Clear()
		{
			for (int loop = 0; loop < _fboStack.Length; loop++)
			{
				if (_fboStack[loop] != null)
				{
					// ReleaseBuffer is called before each reference is dropped.
					_fboStack[loop].ReleaseBuffer();
					_fboStack[loop] = null;
				}
			}
			_maxStackIndex = -1;
			_currentIndex = -1;
			_itemCount = 0;
		}

		public void Push(PtFBO fbo)
		{
			if (fbo == null) return;

			// Entries after the cursor are dropped by moving the top back. Their buffers are
			// released only when the slot is reused.
			if (_maxStackIndex != _currentIndex)
			{
				while (_maxStackIndex != _currentIndex)
				{
					DecIndex(ref _maxStackIndex);
					DecCount(ref _itemCount);
				}
			}

			IncIndex(ref _maxStackIndex);
			IncIndex(ref _currentIndex);
			IncCount(ref _itemCount);

			// The buffer being overwritten is released first. It is either a dropped future entry
			// or, once the ring is full, the oldest entry.
			if (_fboStack[_maxStackIndex] != null)
				_fboStack[_maxStackIndex].ReleaseBuffer();

			_fboStack[_maxStackIndex] = new PtFBO();
			_fboStack[_maxStackIndex].CreateBuffer(fbo, true);
		}

		public PtFBO GetPrevious()
		{
			// Returns null rather than throwing when there is no older live entry.
			if (!PrevPossible()) return null;

			int index = _currentIndex;
			DecIndex(ref index);

			PtFBO ret = new PtFBO();
			ret.CreateBuffer(_fboStack[index], true);

			_currentIndex = index;

			return ret;
		}

		public bool PrevPossible()
		{
			if (_currentIndex == -1) return false;

			int index = _currentIndex;

			DecIndex(ref index);

			if (index == _maxStackIndex) return false;

			// Distance from the candidate slot to the top must stay below the live count.
			// Otherwise the slot holds an entry that has been overwritten or dropped.
			int count = 0;
			int argIndex = index;
			do
			{
				IncIndex(ref argIndex);
				count++;
			} while (_maxStackIndex != argIndex);

			if (count >= _itemCount) return false;

			if (_fboStack[index] == null)
				return false;

			return true;
		}

		public PtFBO GetNext()
		{

			if (!NextPossible()) return null;

			int index = _currentIndex;
			IncIndex(ref index);

			PtFBO ret = new PtFBO();
			ret.CreateBuffer(_fboStack[index], true);

			_currentIndex = index;

			return ret;
		}

		public bool NextPossible()
		{
			if (_currentIndex == -1) return false;

			// Forward moves are allowed whenever the cursor trails the top.
			if (_currentIndex == _maxStackIndex) return false;

			return true;
		}

		public PtFBO Pop()
		{
			// Empty history yields null.
			if (_itemCount == 0) return null;

			if (_fboStack[_maxStackIndex] == null)
				return null;

			PtFBO ret = new PtFBO();
			ret.CreateBuffer(_fboStack[_maxStackIndex], true);
			DecIndex(ref _maxStackIndex);
			DecCount(ref _itemCount);
			// The cursor snaps to the new top regardless of where it was.
			_currentIndex = _maxStackIndex;
			return ret;
		}

		/// <summary>
		/// id is a raw ring slot, not relative to the cursor; false is returned if building the
		/// copy throws.
		/// </summary>
		public bool GetBitmapAtIndex(int id, out PtFBO fbo)
		{
			fbo = null;

			try
			{
				fbo = new PtFBO();
				fbo.CreateBuffer(_fboStack[id], true);
			}
			catch
			{
				return false;
			}
			return true;
		}

		#endregion Public Methodes

		#region Private Methodes

		private void IncIndex(ref int index)
		{
			index = index + 1;
			if (index > (_fboStack.Length - 1))
				index = 0;
		}

		private void DecIndex(ref int index)
		{
			index = index - 1;
			if (index < 0)
				index = _fboStack.Length - 1;
		}

		private void IncCount(ref int count)
		{
			count = count + 1;
			if (count > _fboStack.Length)
				count = _fboStack.Length;
		}

		private void DecCount(ref int count)
		{
			count = count - 1;
			if (count < 0)
				count = 0;
		}

		#endregion Private Methodes

		#region Access Methodes

		public bool IsEmpty
		{
			get
			{
				if (_itemCount == 0) return true;
				return false;
			}
		}

		public int GetMaxStackIndex()
		{
			return _maxStackIndex;
		}

		public int GetCurrentIndex()
		{
			return _currentIndex;
		}

		public int GetAddCount()
		{
			return _itemCount;
		}

		#endregion Access Methodes
	}
}
