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
            _renderer.material.SetFloat("_ATime", ATime);
        }

        #endregion UNITY
    }
}
