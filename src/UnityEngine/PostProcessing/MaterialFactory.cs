/*
 * Caches one material per shader name, creating it on first request from Shader.Find and reusing
 * it afterwards. Get throws ArgumentException when no shader has that name. Dispose destroys every
 * cached material and empties the cache, so a later Get builds fresh ones.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // Only the part after the last slash is kept. Example: Hidden/Post FX/Bloom gives
                // PostFX - Bloom, and a name with no slash is kept whole since LastIndexOf returns
                // -1.
                var materialName = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1));
                // DontSave keeps the material out of saved scenes and out of automatic unloading,
                // which is why Dispose destroys it explicitly.
                material = new Material(shader) { name = materialName, hideFlags = HideFlags.DontSave };
                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            var enumerator = m_Materials.GetEnumerator();

            while (enumerator.MoveNext())
            {
                var material = enumerator.Current.Value;
                GraphicsUtils.Destroy(material);
            }

            m_Materials.Clear();
        }
    }
}
