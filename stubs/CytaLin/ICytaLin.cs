// Stand-in for CytaLin.Commons.Interfaces.ICytaLin from the outside CytaLin.Commons logging
// library, which no registry serves. The interface only: the program hands in its logger.
namespace CytaLin.Commons.Interfaces;

public interface ICytaLin
{
	void Debug(string message);

	void Info(string message);

	void Warn(string message);

	void Error(string message);

	void Fatal(string message);
}
