/*
 * Spins this transform around its local z axis at rotationSpeed degrees per second. With the
 * default of 90, a full turn takes four seconds.
 */
using UnityEngine;

namespace UI.Animation
{
    public class UIUpdateRotator : MonoBehaviour
    {
        [SerializeField] private float rotationSpeed = 90f;

        private void Update()
        {
            if (!gameObject.activeInHierarchy)
                return;
            
            // Вращаем объект, умножая угловую скорость на дельту времени
            transform.Rotate(0f, 0f, rotationSpeed * Time.deltaTime);
        }
    }
}
