/*
 * Holds a CatHealth prefab and moves given UI children to the end of this object's children.
 */
using UnityEngine;

public class CatHealthContent : SingletonMono<CatHealthContent>
{
    public CatHealth Prefab;

    public void AppendChild(RectTransform child)
    {
        child.SetParent(transform);
        child.SetAsLastSibling();
    }
}
