/*
 * Builds a Labels object of display names. Each known field is looked up in the label table, and
 * its ViewAs text is copied onto the matching Labels member through FieldHelpers. Failed
 * authentication and any exception leave the untouched defaults in place.
 */
using System;
using System.Linq;
using ALSARA.Data.Helpers;
using ALSARA.ORM;
using ALSARA.Data.Models;

namespace ALSARA.Data.Repositories {
	public class DataLabelTRepository : Repository<Data_Label_T>, ALSARA.Data.Contracts.Repositories.IDataLabelTRepository {
		public DataLabelTRepository(RequirementHelpers requirement)
			: base(requirement) {
		}

		public Labels GetLabels(string key, string token) {
			Logger.AddEntry("GetLabels", key, token, Type);
			Labels labels = new Labels();
			try {
				if (SecurityHelper.Authenticate(key, token)) {
					FieldHelpers fieldHelper = new FieldHelpers();
					var db = DbContext.Set<Data_Label_T>();
					string[] fieldList = new string[] { "Department", "Job", "Phase", "CostCode", "Notes", "Level7", "Level8", "Level9", "Units", "TCOther1", "TCOther2", "TCOther3", "TCOther4", "TCOther5", "TCOther6", "RegularTime", "OverTime", "DoubleTime", "OtherHours", "OtherPunchType" };
					foreach (string field in fieldList) {
						string[] nameLevel = { "Employee", "Department", "Job", "Phase", "CostCode" };
						string queryField = field;
						// Department, Job, Phase and CostCode are stored on Labels as numbered
						// levels. For example, Job sits at index 2 of nameLevel, so it is written
						// to Level3. Employee only holds index 0 and is not in fieldList.
						if (nameLevel.Contains(field)) {
							int position = Array.FindIndex(nameLevel, (string s) => { return s == field; });
							queryField = "Level" + (position + 1);
						}
						// The table is still searched by the original field name; only the target
						// member changes. One query runs per field, and a missing row leaves that
						// member unset.
						var label = db.FirstOrDefault(x => x.Label == field);
						if (label != null) {
							labels = (Labels)fieldHelper.SetObjectFieldValue(labels, queryField, label.ViewAs);
						}
					}
				}
			} catch (Exception ex) {
				// Fields set before the failure stay on the returned labels.
				Logger.AddEntry("GetLabels", ex);
			}
			return labels;
		}
	}
}
