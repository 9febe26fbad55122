/*
 * Lazily creates one material per shader name and returns the cached instance on later calls.
 * Dispose destroys every created material and empties the cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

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
                // An unknown shader name throws, and nothing is cached, so the next call tries
                // again.
                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            // Destroy material instances
            foreach (var material in m_Materials.Values)
            {
                GraphicsUtils.Destroy(material);
            }

            // After clearing, a later Get builds fresh materials instead of returning destroyed
            // ones.
            m_Materials.Clear();
        }
    }
}
