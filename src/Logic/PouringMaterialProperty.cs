/*
 * Copies the public ATime field into the _ATime float of this object's renderer material each
 * frame, so setting or animating that field alone drives the shader.
 */
namespace ElleLia.VF.Production.Logic
{
    using UnityEngine;

    [RequireComponent(typeof(Renderer))]
    public class PouringMaterialProperty : MonoBehaviour
    {
        #region CONSTANTS

        public const float MAX_ATIME = 2f;

        #endregion CONSTANTS

        public float ATime = 0f;

        private Renderer _renderer;

        #region UNITY

        private void Awake()
        {
            _renderer = GetComponent<Renderer>();
        }

        private void Update()
        {
            // Accessing material gives this renderer its own copy, so the shared material asset is
            // left unchanged.
            _renderer.material.SetFloat("_ATime", ATime);
        }

        // the renderer's own material instance, made by its first access, goes with it
        private void OnDestroy()
        {
            Destroy(_renderer.material);
        }

        #endregion UNITY
    }
}
