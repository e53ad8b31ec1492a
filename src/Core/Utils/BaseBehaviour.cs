/*
 * Declares Unity's lifecycle messages as empty protected virtuals, so subclasses such as
 * RequestBaseBehaviour override them and can call base without special cases.
 */
using UnityEngine;

namespace Core.Utils
{
    public class BaseBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void Update()
        {
        }
    }
}
