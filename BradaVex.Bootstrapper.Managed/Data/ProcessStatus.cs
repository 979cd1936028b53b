/*
 * Groups overall and per-component action text and decimal progress values, plus a flag marking
 * component progress as indeterminate.
 */
namespace BradaVex.Bootstrapper.Managed.Data
{
    public struct ProcessStatus
    {
        public string OverallAction { get; set; }
        public string ComponentAction { get; set; }

        public decimal OverallProgress { get; set; }
        public decimal ComponentProgress { get; set; }

        public bool IsComponentIndeterminate { get; set; }
    }
}
