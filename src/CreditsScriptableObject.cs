/*
 * Serves credits data stored as companies, each holding groups, each holding people, through
 * index-based getters. Group names and person titles are keys passed through
 * ScriptLocalization.Get, while company and person names are returned as stored. Indices go
 * straight into arrays, so an out-of-range index throws IndexOutOfRangeException.
 */
using I2.Loc;
using UnityEngine;

[CreateAssetMenu( menuName = "Credits" )]
public class CreditsScriptableObject : ScriptableObject {
	public CompanyCredits[] Credits;

	public int GetCreditLength() {
		return Credits.Length;
	}

	public string GetCompanyName(int Index) {
		return Credits[Index].CompanyName;
	}

	//---------------
	public int GetGroupsLength(int Index) {
		return Credits[Index].Groups.Length;
	}

	public string GetGroupName(int CompanyIndex, int GroupIndex) {
		return ScriptLocalization.Get(Credits[CompanyIndex].Groups[GroupIndex].GroupNameKey);
	}

	//---------------
	public int GetEmployeesLength(int CompanyIndex, int GroupIndex) {
		return Credits[CompanyIndex].Groups[GroupIndex].PersonCredit.Length;
	}

	public string GetEmployeeName(int CompanyIndex, int GroupIndex, int EmployeeIndex) {
		return Credits[CompanyIndex].Groups[GroupIndex].PersonCredit[EmployeeIndex].PersonName;
	}

	public string GetEmployeeTitle(int CompanyIndex, int GroupIndex,int EmployeeIndex) {
		return ScriptLocalization.Get( Credits[CompanyIndex].Groups[GroupIndex].PersonCredit[EmployeeIndex].PersonTitleKey );
	}


}
