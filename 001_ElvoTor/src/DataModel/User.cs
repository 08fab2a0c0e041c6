using ElvoTor.DataModel.Base;
using ElvoTor.Types.User;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel
{
	/// <summary>
	/// A user of a system, signed in through a C-Key or with a password. The linked employee and
	/// C-Key are looked up on first use.
	/// </summary>
	public class User : SystemIndexedEntity<int>
	{
		#region Members

		private string mName = "";
		private UserRole mRole;
		private UserStatus mStatus;
		private int mIDEmployee;
		private string mNotes = "";
		private string mLanguage = "";
		private int mIDCKey;

		#endregion

		#region Construction

		public User()
		{
		}

		#endregion

		#region Properties

		public string Name
		{
			get => mName;
			set { if (mName == value) { return; } mName = value; Changed(nameof(Name)); }
		}
		public UserRole Role
		{
			get => mRole;
			set { if (mRole == value) { return; } mRole = value; Changed(nameof(Role)); }
		}
		public UserStatus Status
		{
			get => mStatus;
			set { if (mStatus == value) { return; } mStatus = value; Changed(nameof(Status)); Changed(nameof(LoginAllowed)); }
		}
		public int IDEmployee
		{
			get => mIDEmployee;
			set { if (mIDEmployee == value) { return; } mIDEmployee = value; Changed(nameof(IDEmployee)); Changed(nameof(Employee)); }
		}
		public string Notes
		{
			get => mNotes;
			set { if (mNotes == value) { return; } mNotes = value; Changed(nameof(Notes)); }
		}
		public string Language
		{
			get => mLanguage;
			set { if (mLanguage == value) { return; } mLanguage = value; Changed(nameof(Language)); }
		}
		public int IDCKey
		{
			get => mIDCKey;
			set { if (mIDCKey == value) { return; } mIDCKey = value; Changed(nameof(IDCKey)); Changed(nameof(CKey)); }
		}

		/// <summary>
		/// Only active users may sign in.
		/// </summary>
		public bool LoginAllowed => mStatus == UserStatus.Active;

		public Person Employee => mIDEmployee > 0 ? new EmployeeLazyFinder().Get(IDSystem, mIDEmployee) : null;

		public CKey CKey => mIDCKey > 0 ? new CKeyLazyFinder().Get(IDSystem, mIDCKey) : null;

		#endregion

		#region Entity management

		public new User CloneEntity()
		{
			User user = new User();
			user.AssignEntity(this);
			return user;
		}

		public void AssignEntity(User user)
		{
			IDSystem = user.IDSystem;
			ID = user.ID;
			Name = user.Name;
			Role = user.Role;
			Status = user.Status;
			IDEmployee = user.IDEmployee;
			Notes = user.Notes;
			Language = user.Language;
			IDCKey = user.IDCKey;
		}

		public static bool Compare(User user1, User user2)
		{
			return user1.IDSystem == user2.IDSystem && user1.ID == user2.ID && user1.Name == user2.Name &&
				user1.Role == user2.Role && user1.Status == user2.Status && user1.IDEmployee == user2.IDEmployee &&
				user1.Notes == user2.Notes && user1.Language == user2.Language && user1.IDCKey == user2.IDCKey;
		}

		#endregion
	}
}
