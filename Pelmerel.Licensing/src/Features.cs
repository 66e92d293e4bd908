using System;
using System.Data;

namespace Pelmerel.Licensing
{
	/// <summary>
	/// Typed DataSet in which LicenseManager records each feature request: one row per feature
	/// name with its version, description, status and the licence error.
	/// </summary>
	[Serializable]
	public class Features : DataSet
	{
		private FeatureDataTable tableFeature;

		public Features()
		{
			this.DataSetName = "Features";
			this.tableFeature = new FeatureDataTable();
			this.Tables.Add(this.tableFeature);
		}

		public FeatureDataTable Feature
		{
			get
			{
				return this.tableFeature;
			}
		}

		public class FeatureDataTable : DataTable
		{
			internal FeatureDataTable() : base("Feature")
			{
				this.Columns.Add("Name", typeof(string));
				this.Columns.Add("Version", typeof(string));
				this.Columns.Add("Description", typeof(string));
				this.Columns.Add("Status", typeof(int));
				this.Columns.Add("Error", typeof(string));
			}

			public FeatureRow AddFeatureRow(string Name, string Version, string Description, int Status, string Error)
			{
				FeatureRow rowFeature = (FeatureRow)this.NewRow();
				rowFeature.ItemArray = new object[] {Name, Version, Description, Status, Error};
				this.Rows.Add(rowFeature);
				return rowFeature;
			}

			protected override Type GetRowType()
			{
				return typeof(FeatureRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new FeatureRow(builder);
			}
		}

		public class FeatureRow : DataRow
		{
			internal FeatureRow(DataRowBuilder rb) : base(rb)
			{
			}

			public int Status
			{
				get
				{
					return (int)this["Status"];
				}
			}

			public string Error
			{
				get
				{
					// A granted feature has no error, stored as DBNull.
					return this.IsNull("Error") ? null : (string)this["Error"];
				}
			}
		}
	}
}
