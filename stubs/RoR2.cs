// Stand-in for the game's RoR2 API: the catalog, skins, models, languages and content that the plug-in
// and its DynamicSkins classes use, and DynamicBone, which ships with the game. Plain data and the
// game's own steps; no physics, no rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace RoR2
{
    public enum BodyIndex
    {
        None = -1
    }

    public enum DamageType : uint
    {
        Generic = 0
    }

    public class ResourceAvailability
    {
        private Action onAvailable;

        public bool available { get; private set; }

        // Runs at once when already available, otherwise when the game makes it available
        public void CallWhenAvailable(Action callback)
        {
            if (available)
            {
                callback();
                return;
            }
            onAvailable += callback;
        }

        public void MakeAvailable()
        {
            available = true;
            var callbacks = onAvailable;
            onAvailable = null;
            callbacks?.Invoke();
        }
    }

    public static class BodyCatalog
    {
        private static GameObject[] bodyPrefabs = new GameObject[0];

        public static ResourceAvailability availability = new ResourceAvailability();

        // One row of skins a body, taken from its model's ModelSkinController
        public static SkinDef[][] skins = new SkinDef[0][];

        public static void SetBodyPrefabs(GameObject[] newBodyPrefabs)
        {
            bodyPrefabs = newBodyPrefabs;
            skins = newBodyPrefabs.Select(body => body.GetComponent<ModelLocator>()?.modelTransform.gameObject.GetComponent<ModelSkinController>()?.skins ?? new SkinDef[0]).ToArray();
        }

        public static GameObject FindBodyPrefab(string bodyName) => bodyPrefabs.FirstOrDefault(body => body.name == bodyName);

        public static BodyIndex FindBodyIndex(GameObject bodyPrefab) => (BodyIndex)Array.IndexOf(bodyPrefabs, bodyPrefab);
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins;
    }

    public class CharacterModel : MonoBehaviour
    {
        public struct RendererInfo
        {
            public Renderer renderer;
            public Material defaultMaterial;
            public UnityEngine.Rendering.ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
        }
    }

    public class SkinDef : ScriptableObject
    {
        public Sprite icon;
        public string nameToken;
        public GameObject rootObject;
        public SkinDef[] baseSkins;
        public UnlockableDef unlockableDef;
        public GameObjectActivation[] gameObjectActivations;
        public CharacterModel.RendererInfo[] rendererInfos;
        public MeshReplacement[] meshReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;
        public ProjectileGhostReplacement[] projectileGhostReplacements;

        // What Apply uses: the fields as they were when the skin was baked
        private CharacterModel.RendererInfo[] bakedRendererInfos;
        private MeshReplacement[] bakedMeshReplacements;

        public struct MeshReplacement
        {
            public Renderer renderer;
            public Mesh mesh;
        }

        public struct GameObjectActivation
        {
        }

        public struct MinionSkinReplacement
        {
        }

        public struct ProjectileGhostReplacement
        {
        }

        // The game bakes a skin when it wakes, or at its first Apply
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Awake() => Bake();

        private void Bake()
        {
            bakedRendererInfos = rendererInfos?.ToArray() ?? new CharacterModel.RendererInfo[0];
            bakedMeshReplacements = meshReplacements?.ToArray() ?? new MeshReplacement[0];
        }

        // Sets the mesh of each mesh replacement's renderer and the material of each renderer info's renderer
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Apply(GameObject modelObject)
        {
            if (bakedMeshReplacements == null)
            {
                Bake();
            }
            foreach (var meshReplacement in bakedMeshReplacements)
            {
                ((SkinnedMeshRenderer)meshReplacement.renderer).sharedMesh = meshReplacement.mesh;
            }
            foreach (var rendererInfo in bakedRendererInfos)
            {
                rendererInfo.renderer.sharedMaterial = rendererInfo.defaultMaterial;
            }
        }
    }

    public class UnlockableDef : ScriptableObject
    {
        public string cachedName;
    }

    public class Language
    {
        public readonly string name;
        private readonly Dictionary<string, string> stringsByToken = new Dictionary<string, string>();

        public Language(string name)
        {
            this.name = name;
        }

        // Loads the game's own strings afresh, dropping whatever was set before
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadStrings()
        {
            stringsByToken.Clear();
            stringsByToken["SKIN_DEFAULT"] = "Default";
        }

        public void SetStringByToken(string token, string localizedString) => stringsByToken[token] = localizedString;

        // The token itself when the language has no text for it
        public string GetLocalizedStringByToken(string token) => stringsByToken.TryGetValue(token, out var text) ? text : token;
    }
}

namespace RoR2.ContentManagement
{
    public static class ContentManager
    {
        // None unless the game registers some
        public static UnlockableDef[] unlockableDefs = new UnlockableDef[0];
    }
}

public class DynamicBone : MonoBehaviour
{
    public Transform m_Root;
    public float m_Damping;
    public AnimationCurve m_DampingDistrib;
    public float m_Elasticity;
    public AnimationCurve m_ElasticityDistrib;
    public float m_Stiffness;
    public AnimationCurve m_StiffnessDistrib;
    public float m_Inert;
    public AnimationCurve m_InertDistrib;
    public float m_Radius;
    public AnimationCurve m_RadiusDistrib;
    public float m_EndLength;
    public Vector3 m_EndOffset;
    public Vector3 m_Gravity;
    public Vector3 m_Force;
    public List<DynamicBoneCollider> m_Colliders;
    public List<Transform> m_Exclusions;
    public FreezeAxis m_FreezeAxis;

    public enum FreezeAxis
    {
        None,
        X,
        Y,
        Z
    }
}

public class DynamicBoneCollider : MonoBehaviour
{
    public Direction m_Direction;
    public Vector3 m_Center;
    public Bound m_Bound;
    public float m_Radius;
    public float m_Height;

    public enum Direction
    {
        X,
        Y,
        Z
    }

    public enum Bound
    {
        Outside,
        Inside
    }
}
