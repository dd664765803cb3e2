using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A reward collection (a chest) as the backend's content knows it.
	/// </summary>
	public sealed class RewardCollection : IContentItem
	{
		private readonly RewardCollectionVO _vo;

		public RewardCollection(RewardCollectionVO vo)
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
		/// Null when the chest has no skin of its own.
		/// </summary>
		public uint? SkinId
		{
			get { return _vo.skin_id; }
		}
	}
}
