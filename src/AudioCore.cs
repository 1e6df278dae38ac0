using UnityEngine;

/// <summary>
/// Holds the last instance to run Start; null until then, so callers in earlier Awake calls see
/// nothing.
/// </summary>
public class AudioCore : MonoBehaviour
{

    public static AudioCore Instance;

    // Use this for initialization
    void Start()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {


    }

}
