namespace Models
{
    /// <summary>
    /// One department of the organisation.
    /// </summary>
    public class Dept
    {
        public uint deptId { get; set; }
        public ushort deptNameLength { get; set; }
        public string deptName { get; set; }
        public ushort deptVer { get; set; }
        public ushort sort { get; set; }
    }
}
