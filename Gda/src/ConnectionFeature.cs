/*
 * Connection features, numbered 0 (Aggregates) to 12 (XmlQueries) in declaration order.
 */
namespace Gda {

	public enum ConnectionFeature {
		Aggregates,
		Blobs,
		Indexes,
		Inheritance,
		Namespaces,
		Procedures,
		Sequences,
		Sql,
		Transactions,
		Triggers,
		Users,
		Views,
		XmlQueries,
	}
}
