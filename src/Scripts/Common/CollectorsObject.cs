/*
 * Component whose Awake hook has an empty body.
 */
using UnityEngine;

namespace Common
{
    public class CollectorsObject : MonoBehaviour
    {
        void Awake()
        {

        }
    }
}
