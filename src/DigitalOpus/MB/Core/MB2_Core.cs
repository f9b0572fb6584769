/*
 * Shared enums, delegates and a texture-blending interface for mesh and texture combining: UV2
 * lightmap handling, log levels, output targets, packing algorithms, validation depth, which
 * objects to combine, and renderer type.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core
{
    public enum MB2_LightmapOptions
    {
        preserve_current_lightmapping,
        ignore_UV2,
        copy_UV2_unchanged,
        generate_new_UV2_layout,
        copy_UV2_unchanged_to_separate_rects
    }

    public enum MB2_LogLevel
    {
        none,
        error,
        warn,
        info,
        debug,
        trace
    }

    /// <summary>
    /// Numbering differs from MB_OutputOptions: bakeIntoPrefab is 2 here but 0 there, so casting
    /// one to the other by value mixes them up.
    /// </summary>
    public enum MB2_OutputOptions
    {
        bakeIntoSceneObject,
        bakeMeshAssetsInPlace,
        bakeIntoPrefab
    }

    public enum MB2_PackingAlgorithmEnum
    {
        UnitysPackTextures,
        MeshBakerTexturePacker,
        MeshBakerTexturePacker_Fast
    }

    public enum MB2_ValidationLevel
    {
        none,
        quick,
        robust
    }

    public enum MB_ObjsToCombineTypes
    {
        prefabOnly,
        sceneObjOnly,
        dontCare
    }

    public enum MB_OutputOptions
    {
        bakeIntoPrefab,
        bakeMeshsInPlace,
        bakeTextureAtlasesOnly,
        bakeIntoSceneObject
    }

    public enum MB_RenderType
    {
        meshRenderer,
        skinnedMeshRenderer
    }

    /// <summary>
    /// Takes the same message and progress arguments as ProgressUpdateDelegate but returns a bool.
    /// </summary>
    public delegate bool ProgressUpdateCancelableDelegate(string msg, float progress);

    public delegate void ProgressUpdateDelegate(string msg, float progress);

    /// <summary>
    /// Per-shader hook. DoesShaderNameMatch tests a shader name, and the other members change a
    /// pixel color for each property, compare or copy non-texture material properties, and give a
    /// color for a property that has no texture.
    /// </summary>
    public interface TextureBlender
    {
        bool DoesShaderNameMatch(string shaderName);

        void OnBeforeTintTexture(Material sourceMat, string shaderTexturePropertyName);

        Color OnBlendTexturePixel(string shaderPropertyName, Color pixelColor);

        bool NonTexturePropertiesAreEqual(Material a, Material b);

        void SetNonTexturePropertyValuesOnResultMaterial(Material resultMaterial);

        Color GetColorIfNoTexture(Material m, ShaderTextureProperty texPropertyName);
    }
}
