using UnityEngine;

//The credits of a company, grouped by what the people did
[System.Serializable]
public struct CompanyCredits
{
	/// <summary>
	/// A company holds groups and each group holds people. Any of these arrays may be empty.
	/// </summary>
	public string CompanyName;
	public GroupCredits[] Groups;
}

//Names of a group of people who did something.
[System.Serializable]
public struct GroupCredits
{
	public string GroupNameKey;		//Name of title
	public PersonCredit[] PersonCredit;
}

//A person an a title
[System.Serializable]
public struct PersonCredit
{
	public string PersonName;
	public string PersonTitleKey;
}
