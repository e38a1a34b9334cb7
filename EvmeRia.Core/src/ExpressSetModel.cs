/*
 * Holds freight settings for six delivery methods in one serializable object. The same four fields
 * repeat under the prefixes price, express, ems, shunfeng, surface and distribution. In each group
 * the _start and _plus values are ints and the _postage and _postage_plus values are decimals.
 * Every one defaults to zero, so a fresh object reads 0 for every method until set. The lowercase
 * properties map one-to-one onto the underscored fields, and no member computes anything from
 * them.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 运费设置实体类
    /// </summary>
    [Serializable]
    public class ExpressSetModel
    {

        /// <summary>
        /// The price group opens here. Start and plus are ints, so only whole numbers fit, and a
        /// fractional input has to be rounded or rejected before it is assigned.
        /// </summary>
        private int _price_start = 0;

        public int price_start
        {
            get { return _price_start; }
            set { _price_start = value; }
        }

        /// <summary>
        /// The decimal default is written as 0.00M, which equals 0 but carries two decimal places,
        /// so ToString gives "0.00". Every postage field in the class starts this way.
        /// </summary>
        private decimal _price_postage = 0.00M;

        public decimal price_postage
        {
            get { return _price_postage; }
            set { _price_postage = value; }
        }

        private int _price_plus = 0;

        public int price_plus
        {
            get { return _price_plus; }
            set { _price_plus = value; }
        }

        private decimal _price_postage_plus = 0.00M;

        public decimal price_postage_plus
        {
            get { return _price_postage_plus; }
            set { _price_postage_plus = value; }
        }
        /// <summary>
        /// The express group has the same four-field shape as the price group. The six groups are
        /// kept parallel by hand, so a new setting has to be added to each of them separately.
        /// </summary>
        private int _express_start = 0;

        public int express_start
        {
            get { return _express_start; }
            set { _express_start = value; }
        }
        private decimal _express_postage = 0.00M;

        public decimal express_postage
        {
            get { return _express_postage; }
            set { _express_postage = value; }
        }

        private int _express_plus = 0;

        public int express_plus
        {
            get { return _express_plus; }
            set { _express_plus = value; }
        }

        private decimal _express_postage_plus = 0.00M;

        public decimal express_postage_plus
        {
            get { return _express_postage_plus; }
            set { _express_postage_plus = value; }
        }
        /// <summary>
        /// The ems group, with the same start, postage, plus and postage_plus layout as the others.
        /// </summary>
        private int _ems_start = 0;

        public int ems_start
        {
            get { return _ems_start; }
            set { _ems_start = value; }
        }
        private decimal _ems_postage = 0.00M;

        public decimal ems_postage
        {
            get { return _ems_postage; }
            set { _ems_postage = value; }
        }
        private int _ems_plus = 0;

        public int ems_plus
        {
            get { return _ems_plus; }
            set { _ems_plus = value; }
        }

        private decimal _ems_postage_plus = 0.00M;

        public decimal ems_postage_plus
        {
            get { return _ems_postage_plus; }
            set { _ems_postage_plus = value; }
        }

        /// <summary>
        /// The shunfeng group, laid out like the others, with int counts and decimal amounts.
        /// </summary>
        private int _shunfeng_start = 0;

        public int shunfeng_start
        {
            get { return _shunfeng_start; }
            set { _shunfeng_start = value; }
        }

        private decimal _shunfeng_postage = 0.00M;

        public decimal shunfeng_postage
        {
            get { return _shunfeng_postage; }
            set { _shunfeng_postage = value; }
        }

        private int _shunfeng_plus =0;

        public int shunfeng_plus
        {
            get { return _shunfeng_plus; }
            set { _shunfeng_plus = value; }
        }

        private decimal _shunfeng_postage_plus = 0.00M;

        public decimal shunfeng_postage_plus
        {
            get { return _shunfeng_postage_plus; }
            set { _shunfeng_postage_plus = value; }
        }

        /// <summary>
        /// The surface group, again following the same four-field layout.
        /// </summary>
        private int _surface_start = 0;

        public int surface_start
        {
            get { return _surface_start; }
            set { _surface_start = value; }
        }

        private decimal _surface_postage = 0.00M;

        public decimal surface_postage
        {
            get { return _surface_postage; }
            set { _surface_postage = value; }
        }

        private int _surface_plus = 0;

        public int surface_plus
        {
            get { return _surface_plus; }
            set { _surface_plus = value; }
        }

        private decimal _surface_postage_plus = 0.00M;

        public decimal surface_postage_plus
        {
            get { return _surface_postage_plus; }
            set { _surface_postage_plus = value; }
        }

        /// <summary>
        /// The distribution group closes the class, with the same four fields and zero defaults as
        /// the other five.
        /// </summary>
        private int _distribution_start = 0;

        public int distribution_start
        {
            get { return _distribution_start; }
            set { _distribution_start = value; }
        }
        private decimal _distribution_postage = 0.00M;

        public decimal distribution_postage
        {
            get { return _distribution_postage; }
            set { _distribution_postage = value; }
        }

        private int _distribution_plus = 0;

        public int distribution_plus
        {
            get { return _distribution_plus; }
            set { _distribution_plus = value; }
        }

        private decimal _distribution_postage_plus = 0.00M;

        public decimal distribution_postage_plus
        {
            get { return _distribution_postage_plus; }
            set { _distribution_postage_plus = value; }
        }




    }
}
