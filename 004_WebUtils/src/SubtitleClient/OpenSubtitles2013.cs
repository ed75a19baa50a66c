/*
 * Plain data classes that XML-RPC.NET maps to and from XML-RPC structs by member name. imdbheader
 * wraps an imdbdata film record together with a seconds value, langMap holds three strings
 * describing a language, and lMovieInfo carries a movie hash, a size and optional identifiers.
 * None of the classes holds logic or shared state. Each member is a direct get/set over its own
 * backing field, so any checking or parsing is left to the caller.
 */
using System.Xml.Serialization;
using CookComputing.XmlRpc;

namespace SubtitleClient
{
	/// <summary>
	/// Film details. Every property carries the Ignore mapping action, so a struct that lacks any
	/// of them still deserializes and that property stays null. Readers must therefore expect null
	/// on any member.
	/// </summary>
	public class imdbdata
	{
		private string[] _aka;

		/// <summary>
		/// Kept as an untyped XmlRpcStruct rather than a typed class because this code fixes no key
		/// set. Read it like a hashtable, checking keys before use.
		/// </summary>
		private XmlRpcStruct _cast;

		private string[] _certification;

		private string[] _country;

		private string _cover;

		/// <summary>
		/// Same untyped struct form as cast. It is null when the member was absent from the
		/// response.
		/// </summary>
		private XmlRpcStruct _directors;

		/// <summary>
		/// Duration, rating, votes and year are all kept as text and are never parsed here. Callers
		/// must convert them and handle an empty or malformed value.
		/// </summary>
		private string _duration;

		private string[] _genres;

		private string _goofs;

		private string _id;

		private string[] _language;

		private string _plot;

		private string _rating;

		private string _tagline;

		private string _title;

		private string _trivia;

		private string _votes;

		/// <summary>
		/// Untyped like cast and directors.
		/// </summary>
		private XmlRpcStruct _writers;

		private string _year;

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string[] aka
		{
			get
			{
				return this._aka;
			}
			set
			{
				this._aka = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public XmlRpcStruct cast
		{
			get
			{
				return this._cast;
			}
			set
			{
				this._cast = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string[] certification
		{
			get
			{
				return this._certification;
			}
			set
			{
				this._certification = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string[] country
		{
			get
			{
				return this._country;
			}
			set
			{
				this._country = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string cover
		{
			get
			{
				return this._cover;
			}
			set
			{
				this._cover = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public XmlRpcStruct directors
		{
			get
			{
				return this._directors;
			}
			set
			{
				this._directors = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string duration
		{
			get
			{
				return this._duration;
			}
			set
			{
				this._duration = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string[] genres
		{
			get
			{
				return this._genres;
			}
			set
			{
				this._genres = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string goofs
		{
			get
			{
				return this._goofs;
			}
			set
			{
				this._goofs = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string id
		{
			get
			{
				return this._id;
			}
			set
			{
				this._id = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string[] language
		{
			get
			{
				return this._language;
			}
			set
			{
				this._language = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string plot
		{
			get
			{
				return this._plot;
			}
			set
			{
				this._plot = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string rating
		{
			get
			{
				return this._rating;
			}
			set
			{
				this._rating = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string tagline
		{
			get
			{
				return this._tagline;
			}
			set
			{
				this._tagline = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string title
		{
			get
			{
				return this._title;
			}
			set
			{
				this._title = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string trivia
		{
			get
			{
				return this._trivia;
			}
			set
			{
				this._trivia = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string votes
		{
			get
			{
				return this._votes;
			}
			set
			{
				this._votes = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public XmlRpcStruct writers
		{
			get
			{
				return this._writers;
			}
			set
			{
				this._writers = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string year
		{
			get
			{
				return this._year;
			}
			set
			{
				this._year = value;
			}
		}
	}

	/// <summary>
	/// Outer struct. data is a public field rather than a property, but XML-RPC.NET maps fields as
	/// well as properties, so it is filled the same way.
	/// </summary>
	public class imdbheader
	{
		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public imdbdata data;

		private double _seconds;

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public double seconds
		{
			get
			{
				return this._seconds;
			}
			set
			{
				this._seconds = value;
			}
		}
	}

	/// <summary>
	/// Unlike the other classes, no member here carries the Ignore attribute. These members
	/// therefore follow whatever default mapping action applies, and in XML-RPC.NET that default
	/// reports an error on a missing member.
	/// </summary>
	public class langMap
	{
		private string _description;

		private string _threeLetter;

		private string _twoLetter;

		public string description
		{
			get
			{
				return this._description;
			}
			set
			{
				this._description = value;
			}
		}

		public string threeLetter
		{
			get
			{
				return this._threeLetter;
			}
			set
			{
				this._threeLetter = value;
			}
		}

		public string twoLetter
		{
			get
			{
				return this._twoLetter;
			}
			set
			{
				this._twoLetter = value;
			}
		}
	}

	/// <summary>
	/// Mixed optionality. imdbid and sublanguageid may be absent, while moviehash and moviebytesize
	/// have no Ignore attribute and so follow the default mapping action.
	/// </summary>
	public class lMovieInfo
	{
		private string _imdbid;

		private string _moviebytesize;

		private string _moviehash;

		private string _sublanguageid;

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string imdbid
		{
			get
			{
				return this._imdbid;
			}
			set
			{
				this._imdbid = value;
			}
		}

		/// <summary>
		/// Size travels as text, so a file larger than the 32-bit XML-RPC int can still be sent.
		/// The caller formats the number.
		/// </summary>
		public string moviebytesize
		{
			get
			{
				return this._moviebytesize;
			}
			set
			{
				this._moviebytesize = value;
			}
		}

		public string moviehash
		{
			get
			{
				return this._moviehash;
			}
			set
			{
				this._moviehash = value;
			}
		}

		[XmlRpcMissingMapping(MappingAction.Ignore)]
		public string sublanguageid
		{
			get
			{
				return this._sublanguageid;
			}
			set
			{
				this._sublanguageid = value;
			}
		}
	}
}
