/*
 * Builds one renderer entry per MeshRenderer under a model, so an item display draws it with
 * shadows and allows overlays.
 */
using RoR2;
using UnityEngine;

namespace evraRo.Utils
{
    class ItemHelper
    {
        public static CharacterModel.RendererInfo[] ItemDisplaySetup(GameObject obj)
        {
            // Only MeshRenderer children are collected, so skinned meshes get no entry.
            MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>();
            CharacterModel.RendererInfo[] renderInfos = new CharacterModel.RendererInfo[renderers.Length];
            for (int i = 0; i < renderers.Length; i++)
            {
                renderInfos[i] = new CharacterModel.RendererInfo
                {
                    defaultMaterial = renderers[i].material,
                    renderer = renderers[i],
                    defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                    ignoreOverlays = false
                };
            }
            return renderInfos;
        }
    }
}
