/*
 * Shows one ingot being formed. Initialize must run first to store the pickable manager and hide
 * the magma. Each Run creates the pickable item at the spawn point but hidden, then raises the
 * magma with a DOTween tween from the minimum to the maximum local height over the given time.
 * When the tween completes, the item is shown and the magma is hidden again.
 */
using ElleLia.VF.Extraction.Logic;
using ElleLia.VF.Items.Data;
using DG.Tweening;
using UnityEngine;
namespace ElleLia.VF.Production.Logic
{
    public class IngotFormController : MonoBehaviour
    {
        [SerializeField] private Transform _spawnTransform;
        [SerializeField] private GameObject _meltMagma;
        /// <summary>
        /// x is the local Y the magma starts from; y is the local Y the tween ends at.
        /// </summary>
        [SerializeField] private Vector2 _minMaxMagmaHeight;
        private IPickableSceneManager _pickableSceneManager;

        public void Initialize(IPickableSceneManager p_pickableSceneManager)
        {
            _pickableSceneManager = p_pickableSceneManager;
            _meltMagma.SetActive(false);
        }

        public void Run(float p_showingTime, ItemSchemeSO p_item)
        {
            var pickable = _pickableSceneManager.CreatePickable(p_item);
            pickable.ForceDestroyAfterPickup = true;
            pickable.Container.GameObject.transform.SetPositionAndRotation(_spawnTransform.position, _spawnTransform.rotation);
            // The item stays hidden until the tween completes, so it only appears once the magma
            // has risen.
            pickable.Container.GameObject.SetActive(false);
            _meltMagma.SetActive(true);
            // Only Y is reset; the magma keeps its local X and Z.
            _meltMagma.transform.localPosition = new Vector3(_meltMagma.transform.localPosition.x, _minMaxMagmaHeight.x, _meltMagma.transform.localPosition.z);
            _meltMagma.transform.DOLocalMoveY(_minMaxMagmaHeight.y, p_showingTime).OnComplete(delegate
            {
                pickable.Container.GameObject.SetActive(true);
                _meltMagma.SetActive(false);
            });
        }
    }
}
