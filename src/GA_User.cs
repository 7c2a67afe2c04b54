/*
 * Reports a new user's demographic fields by building a field-name-to-value dictionary and queuing
 * it for submission under the GA_User category. Only the fields that carry information are
 * included.
 */
using System.Collections.Generic;

public class GA_User {

	public enum Gender {
		Unknown,
		Male,
		Female
	}

	#region PROPERTIES

	

	#endregion


	#region PUBLIC METHODS

	public GA_User() {
		
	}
	
	public void NewUser(Gender gender, int? birth_year,int? friend_count) {
		CreateNewUser(gender, birth_year,friend_count);
	}

	private void CreateNewUser(Gender gender, int? birth_year,int? friend_count) {

		Dictionary<string, object> fields = new Dictionary<string, object>();
		// Unknown gender adds no gender field.
		if(gender == Gender.Male) {
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender], 'M');
		} else if(gender == Gender.Female) {
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender], 'F');
		}
		// A birth year of 0 is treated the same as null and left out.
		if(birth_year != null && birth_year != 0) {
			
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Birth_year], birth_year.ToString());
		}
		// A friend count of 0 is still sent, because only null is skipped.
		if(friend_count != null)
		{
			fields.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Friend_Count], friend_count.ToString());
		}
		GA_Queue.AddItem(fields,GA_Submit.CategoryType.GA_User,false);
		
	}

	#endregion
}
