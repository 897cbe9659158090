// Stand-in for CytaLin.Commons.Enumerations.CytaLinLevel from the outside CytaLin.Commons logging
// library, which no registry serves.
namespace CytaLin.Commons.Enumerations;

public enum CytaLinLevel
{
	Unknown,
	Trace,
	Debug,
	Info,
	Warn,
	Error,
	Fatal
}
