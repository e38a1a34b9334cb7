using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 系统设置表-帐户设置实体类
    /// </summary>
    [Serializable]
	public class Set_AccountModel 
	{
		#region Model
		/// <summary>
		/// Type-level rule: this holds the account settings for one site and merchant pair. The
		/// class name Set_AccountModel does not match the file name.
		/// </summary>
		private int _siteid=0;
		private int _agentsid=0;
		/// <summary>
		/// RegType and LoginType default to 1234, which is not one of the 0 or 1 values the
		/// comments describe, so an instance left unset matches none of the documented modes.
		/// </summary>
		private int _regtype=1234;
		private int? _regtimespan=0;
		private int _logintype=1234;
		private bool _isremember=false;
		/// <summary>
		/// LoginfailTimes is nullable; a null value has to be treated separately from 0 by whatever
		/// uses it.
		/// </summary>
		private int? _loginfailtimes=0;
		private DateTime? _addtime = DateTime.Now;
		private DateTime? _modtime;
		/// <summary>
		/// 站点ID
		/// </summary>
		public int SiteId
		{
			set{ _siteid=value;}
			get{return _siteid;}
		}
		/// <summary>
		/// 商户ID,为0时是商城自营
		/// </summary>
		public int AgentsId
		{
			set{ _agentsid=value;}
			get{return _agentsid;}
		}
		/// <summary>
		/// 注册验证模式（0启用）
		/// </summary>
		public int RegType
		{
			set{ _regtype=value;}
			get{return _regtype;}
		}
		/// <summary>
		/// 注册时间间隔（0启用）
		/// </summary>
		public int? RegtiMespan
		{
			set{ _regtimespan=value;}
			get{return _regtimespan;}
		}
		/// <summary>
		/// 登录验证模式（0验证用户名启用 1帐户启用）
		/// </summary>
		public int LoginType
		{
			set{ _logintype=value;}
			get{return _logintype;}
		}
		/// <summary>
		/// 是否开启记住我（0不启用 1启用）
		/// </summary>
		public bool IsRemember
		{
			set{ _isremember=value;}
			get{return _isremember;}
		}
		/// <summary>
		/// 登录失败次数
		/// </summary> 
		public int? LoginfailTimes
		{
			set{ _loginfailtimes=value;}
			get{return _loginfailtimes;}
		}
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime? AddTime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
		/// <summary>
		/// 修改时间
		/// </summary>
		public DateTime? ModTime
		{
			set{ _modtime=value;}
			get{return _modtime;}
		}
		#endregion Model

	}
}
