/*
 * Wraps a CharacterVO as an IContentItem and splits its related list into character, location and
 * video id sequences. The character is marked invalid when any required image URL is missing.
 * Related entries are matched by comparing their type string with the ContentType enum name.
 */
using System.Collections.Generic;
using System.Linq;
using GalnoRex.Content;

namespace Common.Content
{
	public sealed class Character : IContentItem
	{
		private readonly CharacterVO _vo;

		public Character (CharacterVO characterVo)
		{
			_vo = characterVo;
			// These are deferred LINQ queries, so each enumeration reruns the filter over
			// _vo.related and later changes to that list show up. A null list throws here, when
			// Where is called.
			RelatedCharacters = _vo.related.Where (r => r.type.Equals (ContentType.character.ToString ())).Select (p => p.id);
			RelatedLocations = _vo.related.Where (r => r.type.Equals (ContentType.map_location.ToString ())).Select (p => p.id);
			// Entries of type story count as videos; entries of any other type appear in none of
			// the three sequences.
			RelatedVideos = _vo.related.Where (r => r.type.Equals (ContentType.story.ToString ())).Select (p => p.id);
			Validate ();
		}

		#region interface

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

		public string ShortBio
		{
			get { return _vo.description; }
		}

		public string Bio
		{
			get { return _vo.full_description; }
		}

		public string Alignment
		{
			get { return _vo.alignment; }
		}

		public string Quote
		{
			get { return _vo.quote; }
		}

		public string Hint
		{
			get { return _vo.unlock_hint; }
		}

		public string ContactImage
		{
			get { return _vo.unlocked_icon; }
		}

		public string LockedContactImage
		{
			get { return _vo.locked_icon; }
		}

		public string FullImage
		{
			get { return _vo.image; }
		}

		public string AlignmentImage
		{
			get { return _vo.alignment_image; }
		}

		public string VlogImage
		{
			get { return _vo.vlog_image; }
		}

		public List<CharacterVO.Polaroid> Polaroids
		{
			get { return _vo.polaroids; }
		}

		public string Keyword
		{
			get { return _vo.keywords; }
		}

		public bool Featured
		{
			get { return _vo.featured; }
		}

		public bool HideInContactList
		{
			get { return _vo.only_for_dialogues; }
		}

		#endregion

		public readonly IEnumerable<uint> RelatedCharacters;
		public readonly IEnumerable<uint> RelatedLocations;
		public readonly IEnumerable<uint> RelatedVideos;

		public bool IsValid { get; set; }

		private void Validate ()
		{
			// Only null fails the check, so an empty string counts as present. IsValid has a
			// public setter, so callers can overwrite this result later.
			IsValid = !(ContactImage == null
						|| LockedContactImage == null
						|| FullImage == null
						|| AlignmentImage == null);
		}
	}
}
