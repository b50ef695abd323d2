// Stand-in for NGUI's BetterList (the NGUI UI library can't be had here): a growable array whose
// buffer and size are open, as the widgets' OnFill fills them.

public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	/// <summary>
	/// The indexer only gets here; NGUI's BetterList indexer also sets.
	/// </summary>
	public T this[int i]
	{
		get { return buffer[i]; }
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			T[] newBuffer = new T[(buffer == null) ? 32 : buffer.Length * 2];
			if (buffer != null) System.Array.Copy(buffer, newBuffer, size);
			buffer = newBuffer;
		}
		buffer[size++] = item;
	}

	public void Clear()
	{
		size = 0;
	}

	public T[] ToArray()
	{
		T[] array = new T[size];
		if (size > 0) System.Array.Copy(buffer, array, size);
		return array;
	}
}
