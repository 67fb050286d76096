/*
 * Component that stores an editable address string on a GameObject, exposed through a read-write
 * property.
 */
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerSpawnRoot : MonoBehaviour
    {
        [SerializeField] private string _address;

        public string Address
        {
            get => _address;
            set => _address = value;
        }
    }
}
