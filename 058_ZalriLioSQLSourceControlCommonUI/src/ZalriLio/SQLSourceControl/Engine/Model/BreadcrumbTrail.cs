namespace ZalriLio.SQLSourceControl.Engine.Model
{
    /// <summary>
    /// Where a history was asked for, from the database down to the object: shown after
    /// "History for:".
    /// </summary>
    public class BreadcrumbTrail
    {
        private readonly string[] m_Crumbs;

        public BreadcrumbTrail(params string[] crumbs)
        {
            m_Crumbs = crumbs;
        }

        public override string ToString() => string.Join(" > ", m_Crumbs);
    }
}
