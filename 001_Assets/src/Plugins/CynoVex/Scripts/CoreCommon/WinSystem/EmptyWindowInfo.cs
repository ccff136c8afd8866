/*
 * Request with no payload; the window type and the single and urgent flags are fixed by the
 * constructor.
 */
namespace NorleTia.WinSystem
{
    public class EmptyWindowInfo : BaseWindowInfo
    {
        private WindowType mType;
        private bool mIsSingle;
        private bool mIsUrgent;

        public EmptyWindowInfo(WindowType type, bool single, bool urgent)
        {
            this.mType = type;
            this.mIsSingle = single;
            this.mIsUrgent = urgent;
        }

        public override WindowType windowType
        {
            get { return mType; }
        }

        /// <summary>
        /// When true, BaseWindowInfo.Equals called with this request as its argument matches any
        /// request of the same type.
        /// </summary>
        protected override bool isSingle
        {
            get { return mIsSingle; }
        }

        public override bool isUrgent
        {
            get { return mIsUrgent; }
        }
    }
}
