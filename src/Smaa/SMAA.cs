/*
 * Defines a Min attribute that stores a lower bound, and a serializable predication settings group
 * whose fields carry inspector limits.
 */
using UnityEngine;

using System;

namespace Smaa
{
	public sealed class MinAttribute : PropertyAttribute
	{
		public readonly float min;
	
		public MinAttribute(float min)
		{
			this.min = min;
		}
	}

	[Serializable]
	public class PredicationPreset 
	{
		[Min (0.0001f)]
        public float Threshold  = 0.01f;
        [Range(1.0f, 5.0f)]
        public float Scale      = 2.0f;
        [Range(0, 1)]
        public float Strength   = 0.4f;
	}
}
