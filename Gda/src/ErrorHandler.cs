/*
 * Signature for error handlers. The ErrorList on args holds the reported Gda.Error objects.
 */
namespace Gda {

	public delegate void ErrorHandler (object o, ErrorArgs args);
}
