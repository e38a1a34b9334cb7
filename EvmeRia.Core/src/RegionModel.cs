/*
 * Describes one region by numeric id, name, its own code, its parent's code and a coordinates
 * string. A region tree can be built by matching ParentCode to Code. Unlike the other models here,
 * it carries no [Serializable] attribute.
 */
namespace EvmeRia.Core
{
	/// <summary>
	/// 区域信息实体类RegionModel
	/// </summary>
	public class RegionModel
	{
		public RegionModel()
		{}
		#region Model
		private int _regionid;
		private string _name;
		private string _parentcode;
		private string _code;
		private string _regioncoordinates;
		public int RegionId
		{
			set{ _regionid=value;}
			get{return _regionid;}
		}
		public string Name
		{
			set{ _name=value;}
			get{return _name;}
		}
		public string ParentCode
		{
			set{ _parentcode=value;}
			get{return _parentcode;}
		}
		public string Code
		{
			set{ _code=value;}
			get{return _code;}
		}
		public string RegionCoordinates
		{
			set{ _regioncoordinates=value;}
			get{return _regioncoordinates;}
		}
		#endregion Model
	}
}
