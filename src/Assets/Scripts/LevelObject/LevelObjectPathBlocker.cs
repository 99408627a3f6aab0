using UnityEngine;

public class LevelObjectPathBlocker : MonoBehaviour
{
}
