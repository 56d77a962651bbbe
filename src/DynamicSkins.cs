/*
 * Adds extra parts to a character model whenever a registered skin is applied, and removes them
 * when another skin replaces it. Callers build Modification objects, each loading its prefab from
 * an asset bundle and carrying DynamicBoneData. They register these per skin name token with
 * AddModification and register the SkinDef with AddSkinDef. SkinDefApply receives the skin's own
 * apply as orig and runs it first. It then compares the skin with the one recorded for that model.
 * A different skin has its parts taken off. A registered skin with parts gets each prefab
 * instantiated under its bone, optionally spliced into the base renderers' bone lists, and fitted
 * with a DynamicBone and colliders.
 */
using BepInEx.Logging;
using RoR2;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RuneFoxMods.DynamicSkins
{
    // Where a DynamicBoneCollider goes on the model, and its shape
    public class DynamicBoneColliderData
    {
        /// <summary>
        /// A transform name looked up anywhere in the model by FindBone; the collider is added to
        /// that model transform, not to the part.
        /// </summary>
        public string childLocatorName;
        public DynamicBoneCollider.Direction direction;
        public Vector3 center;
        public DynamicBoneCollider.Bound bound;
        public float radius;
        public float height;

        public DynamicBoneColliderData(string childLocatorName, DynamicBoneCollider.Direction direction, Vector3 center, DynamicBoneCollider.Bound bound, float radius, float height)
        {
            this.childLocatorName = childLocatorName;
            this.direction = direction;
            this.center = center;
            this.bound = bound;
            this.radius = radius;
            this.height = height;
        }
    }

    // The settings of a part's DynamicBone; root and exclusions are bone names in the part
    public class DynamicBoneData
    {
        /// <summary>
        /// Resolved inside the part's instance; exclusion names are searched for only under this
        /// root, so they must lie below it.
        /// </summary>
        public string root;
        public float damping;
        public AnimationCurve dampingDistrib;
        public float elasticity;
        public AnimationCurve elasticityDistrib;
        public float stiffness;
        public AnimationCurve stiffnessDistrib;
        public float inert;
        public AnimationCurve inertDistrib;
        public float radius;
        public AnimationCurve radiusDistrib;
        public float endLength;
        public Vector3 endOffset;
        public Vector3 gravity;
        public Vector3 force;
        /// <summary>
        /// Both lists are iterated without a null check when the part is applied, so an empty list
        /// is needed rather than null.
        /// </summary>
        public List<DynamicBoneColliderData> colliders;
        public List<string> exclusions;
        public DynamicBone.FreezeAxis freezeAxis;

        public DynamicBoneData(string root, float damping, AnimationCurve dampingDistrib, float elasticity, AnimationCurve elasticityDistrib,
            float stiffness, AnimationCurve stiffnessDistrib, float inert, AnimationCurve inertDistrib, float radius, AnimationCurve radiusDistrib,
            float endLength, Vector3 endOffset, Vector3 gravity, Vector3 force, List<DynamicBoneColliderData> colliders, List<string> exclusions,
            DynamicBone.FreezeAxis freezeAxis)
        {
            this.root = root;
            this.damping = damping;
            this.dampingDistrib = dampingDistrib;
            this.elasticity = elasticity;
            this.elasticityDistrib = elasticityDistrib;
            this.stiffness = stiffness;
            this.stiffnessDistrib = stiffnessDistrib;
            this.inert = inert;
            this.inertDistrib = inertDistrib;
            this.radius = radius;
            this.radiusDistrib = radiusDistrib;
            this.endLength = endLength;
            this.endOffset = endOffset;
            this.gravity = gravity;
            this.force = force;
            this.colliders = colliders;
            this.exclusions = exclusions;
            this.freezeAxis = freezeAxis;
        }
    }

    // A part of a skin: a prefab from the bundle, put under a bone of the model
    public class Modification
    {
        public readonly string prefabName;
        public readonly string boneName;
        public readonly string bodyName;
        public readonly string skinNameToken;
        // Where the part's bones go in the body's bone list
        public readonly int boneIndex;
        // Whether the part's bones join the base model's bone list
        public readonly bool affectsBaseModel;
        public readonly GameObject prefab;
        /// <summary>
        /// Set after construction and must be non-null by the time the skin is applied; otherwise
        /// AddDynamicBone throws on data.root and SkinDefApply logs it, with earlier parts already
        /// put on.
        /// </summary>
        public DynamicBoneData dynamicBoneData;

        public Modification(string prefabName, string boneName, string bodyName, string skinNameToken, int boneIndex, bool affectsBaseModel, AssetBundle assetBundle)
        {
            this.prefabName = prefabName;
            this.boneName = boneName;
            this.bodyName = bodyName;
            this.skinNameToken = skinNameToken;
            this.boneIndex = boneIndex;
            this.affectsBaseModel = affectsBaseModel;
            // Null when the bundle has no GameObject under this name; nothing checks it until the
            // skin is applied.
            prefab = assetBundle.LoadAsset<GameObject>(prefabName);
        }
    }

    // Puts the parts of a skin on a model when the skin is applied, and takes them off when another is
    public class DynamicSkinManager
    {
        public ManualLogSource InstanceLogger;

        // The parts of each skin, by name token, in number order
        private readonly Dictionary<string, SortedList<int, Modification>> modificationsByToken = new Dictionary<string, SortedList<int, Modification>>();
        /// <summary>
        /// Only skins added here get parts, even if another SkinDef shares a registered name token.
        /// </summary>
        private readonly HashSet<SkinDef> skinDefs = new HashSet<SkinDef>();
        // The skin whose parts each model carries, and those parts as they were put on
        private readonly Dictionary<GameObject, AppliedSkin> appliedSkins = new Dictionary<GameObject, AppliedSkin>();

        private class AppliedSkin
        {
            public SkinDef skinDef;
            public readonly List<AppliedModification> modifications = new List<AppliedModification>();
        }

        private class AppliedModification
        {
            public GameObject instance;
            /// <summary>
            /// Starts empty so RemoveModifications can filter renderer bones for parts that never
            /// joined the base model.
            /// </summary>
            public Transform[] bones = new Transform[0];
            public readonly List<DynamicBoneCollider> colliders = new List<DynamicBoneCollider>();
        }

        /// <summary>
        /// Parts are applied in ascending order of this argument. A second part with the same key
        /// under one token makes SortedList.Add throw ArgumentException. The splice position itself
        /// comes from modification.boneIndex.
        /// </summary>
        public void AddModification(string skinNameToken, int boneIndex, Modification modification)
        {
            if (!modificationsByToken.TryGetValue(skinNameToken, out var modifications))
            {
                modificationsByToken[skinNameToken] = modifications = new SortedList<int, Modification>();
            }
            modifications.Add(boneIndex, modification);
        }

        public void AddSkinDef(SkinDef skinDef)
        {
            skinDefs.Add(skinDef);
        }

        public void SkinDefApply(Action<SkinDef, GameObject> orig, SkinDef self, GameObject modelObject)
        {
            // Because orig runs first, the skin's meshes and materials are set even when the same
            // skin is reapplied and the method returns early below.
            orig(self, modelObject);

            try
            {
                appliedSkins.TryGetValue(modelObject, out var applied);
                // The same skin again adds nothing
                if (applied?.skinDef == self)
                {
                    return;
                }
                // The old parts come off before any new ones go on. A skin that is unregistered or
                // has no parts leaves the model with no entry and none of the old bones.
                if (applied != null)
                {
                    appliedSkins.Remove(modelObject);
                    RemoveModifications(modelObject, applied);
                }
                if (skinDefs.Contains(self) && modificationsByToken.TryGetValue(self.nameToken, out var modifications))
                {
                    applied = new AppliedSkin { skinDef = self };
                    // Recorded first, so that parts put on before a failure come off with the next skin
                    appliedSkins[modelObject] = applied;
                    ApplyModifications(modelObject, applied, modifications.Values);
                }
            }
            catch (Exception exception)
            {
                // InstanceLogger must be set before any failure reaches here, or logging itself
                // throws out of the catch.
                InstanceLogger.LogWarning($"Failed to update the dynamic parts of \"{modelObject.name}\" for skin \"{self.name}\"");
                InstanceLogger.LogError(exception);
            }
        }

        private static void ApplyModifications(GameObject modelObject, AppliedSkin applied, IEnumerable<Modification> modifications)
        {
            foreach (var modification in modifications)
            {
                var part = new AppliedModification
                {
                    instance = UnityEngine.Object.Instantiate(modification.prefab, FindBone(modelObject, modification.boneName))
                };
                applied.modifications.Add(part);

                if (modification.affectsBaseModel)
                {
                    // Root first, depth first, at the part's number: the body mesh is weighted to them there
                    part.bones = part.instance.GetComponentsInChildren<Transform>(true);
                    foreach (var renderer in BaseRenderers(modelObject))
                    {
                        // ToList copies the renderer's array, so each renderer gets its own new
                        // array even if they shared one.
                        var bones = renderer.bones.ToList();
                        // Example: renderers with 100 bones and a part at boneIndex 100 end with
                        // 103 bones, the part's at 100 to 102. A later part's index counts
                        // positions in this already grown list.
                        bones.InsertRange(modification.boneIndex, part.bones);
                        renderer.bones = bones.ToArray();
                    }
                }

                // Every part gets a DynamicBone, whether or not it joined the base model.
                AddDynamicBone(modelObject, part, modification.dynamicBoneData);
            }
        }

        private static void AddDynamicBone(GameObject modelObject, AppliedModification part, DynamicBoneData data)
        {
            var dynamicBone = part.instance.AddComponent<DynamicBone>();
            dynamicBone.m_Root = FindBone(part.instance, data.root);
            dynamicBone.m_Damping = data.damping;
            dynamicBone.m_DampingDistrib = data.dampingDistrib;
            dynamicBone.m_Elasticity = data.elasticity;
            dynamicBone.m_ElasticityDistrib = data.elasticityDistrib;
            dynamicBone.m_Stiffness = data.stiffness;
            dynamicBone.m_StiffnessDistrib = data.stiffnessDistrib;
            dynamicBone.m_Inert = data.inert;
            dynamicBone.m_InertDistrib = data.inertDistrib;
            dynamicBone.m_Radius = data.radius;
            dynamicBone.m_RadiusDistrib = data.radiusDistrib;
            dynamicBone.m_EndLength = data.endLength;
            dynamicBone.m_EndOffset = data.endOffset;
            dynamicBone.m_Gravity = data.gravity;
            dynamicBone.m_Force = data.force;
            dynamicBone.m_FreezeAxis = data.freezeAxis;
            // Each exclusion name is searched for in the root's subtree; a name not found there
            // throws.
            dynamicBone.m_Exclusions = data.exclusions.Select(name => FindBone(dynamicBone.m_Root.gameObject, name)).ToList();
            dynamicBone.m_Colliders = new List<DynamicBoneCollider>();

            foreach (var colliderData in data.colliders)
            {
                // The collider lives on a model bone outside the part instance, which is why it is
                // recorded in part.colliders for separate removal.
                var collider = FindBone(modelObject, colliderData.childLocatorName).gameObject.AddComponent<DynamicBoneCollider>();
                part.colliders.Add(collider);
                collider.m_Direction = colliderData.direction;
                collider.m_Center = colliderData.center;
                collider.m_Bound = colliderData.bound;
                collider.m_Radius = colliderData.radius;
                collider.m_Height = colliderData.height;
                dynamicBone.m_Colliders.Add(collider);
            }
        }

        // Takes the parts off in reverse order, so that the model is as it was before
        private static void RemoveModifications(GameObject modelObject, AppliedSkin applied)
        {
            for (int i = applied.modifications.Count - 1; i >= 0; i--)
            {
                var part = applied.modifications[i];
                foreach (var renderer in BaseRenderers(modelObject))
                {
                    // Removal matches by identity, not by index, so it stays correct after later
                    // parts shifted positions. For parts that never joined the base model,
                    // part.bones is empty and the lists keep their contents.
                    renderer.bones = renderer.bones.Where(bone => !part.bones.Contains(bone)).ToArray();
                }
                // Destroying the instance alone would leave these colliders on the model's bones;
                // the DynamicBone sits on the instance and goes with it.
                part.colliders.ForEach(UnityEngine.Object.Destroy);
                UnityEngine.Object.Destroy(part.instance);
            }
        }

        // The skinned renderers directly under the model
        private static IEnumerable<SkinnedMeshRenderer> BaseRenderers(GameObject modelObject)
        {
            // Renderers deeper in the hierarchy, including any inside part instances, are not
            // touched.
            var model = modelObject.transform;
            return Enumerable.Range(0, model.childCount)
                .Select(i => model.GetChild(i).gameObject.GetComponent<SkinnedMeshRenderer>())
                .Where(renderer => renderer != null);
        }

        private static Transform FindBone(GameObject root, string boneName)
        {
            // Searches inactive transforms too, depth first from root itself, and returns the
            // first name match. A missing name throws ArgumentException, which SkinDefApply
            // catches.
            return root.GetComponentsInChildren<Transform>(true).FirstOrDefault(bone => bone.name == boneName)
                ?? throw new ArgumentException($"\"{root.name}\" has no bone \"{boneName}\"");
        }
    }
}
