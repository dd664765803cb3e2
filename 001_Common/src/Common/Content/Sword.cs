using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A sword as the backend's content knows it. The game's own TelmeRix.Sword of the same Slug is
	/// the one played with.
	/// </summary>
	public sealed class Sword : IContentItem
	{
		private readonly SwordVO _vo;

		public Sword(SwordVO vo)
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

		public string Name
		{
			get { return _vo.name; }
		}

		public string Slug
		{
			get { return _vo.slug; }
		}

		public string ImageUrl
		{
			get { return _vo.image; }
		}

		public string ShieldColor
		{
			get { return _vo.shield_color; }
		}
	}
}
