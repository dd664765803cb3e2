using System.Collections.Generic;
using System.Linq;
using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A chest skin as the backend's content knows it: its images for each chest level.
	/// </summary>
	public sealed class RewardCollectionSkin : IContentItem
	{
		private readonly RewardCollectionSkinVO _vo;

		public RewardCollectionSkin(RewardCollectionSkinVO vo)
		{
			_vo = vo;
		}

		public uint Id
		{
			get { return _vo.id; }
		}

		public bool Locked
		{
			get { return _vo.locked; }
		}

		/// <summary>
		/// In the order of the content file; empty when it lists none.
		/// </summary>
		public IList<RewardCollectionSkinVO.SkinImages> Skins
		{
			get { return _vo.skins ?? new List<RewardCollectionSkinVO.SkinImages>(); }
		}

		public bool HasSkinWithLevel(int level)
		{
			return GetSkinWithLevel(level) != null;
		}

		/// <summary>
		/// Null when no images are for that level.
		/// </summary>
		public RewardCollectionSkinVO.SkinImages GetSkinWithLevel(int level)
		{
			return Skins.FirstOrDefault(s => s.level == level);
		}
	}
}
