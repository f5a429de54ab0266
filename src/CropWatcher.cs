using UnityEngine;

/// <summary>
/// Marks the object that watches the hoop ghost's crop; GameManager only keeps a reference to it.
/// </summary>
public class CropWatcher : MonoBehaviour
{
}
