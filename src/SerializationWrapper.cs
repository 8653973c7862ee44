/// <summary>
/// JsonUtility cannot write a bare array, so the array is kept in this root object's items field.
/// </summary>
[System.Serializable]
public class SerializationWrapper<T>
{
    public T[] items;

    public SerializationWrapper(T[] items)
    {
        this.items = items;
    }
}
