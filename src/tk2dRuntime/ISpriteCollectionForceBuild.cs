using UnityEngine;

namespace tk2dRuntime {
	/// <summary>
	/// Interface for objects that can be force built when a sprite collection they use changes.
	/// </summary>
	public interface ISpriteCollectionForceBuild {
		/// <summary>
		/// Lets callers test each object against a changed collection before calling ForceBuild.
		/// </summary>
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}
