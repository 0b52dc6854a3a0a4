/*
 * Schema kinds, numbered 0 (Aggregates) to 13 (Views) in declaration order.
 */
namespace Gda {

	public enum ConnectionSchema {
		Aggregates,
		Databases,
		Fields,
		Indexes,
		Languages,
		Namespaces,
		ParentTables,
		Procedures,
		Sequences,
		Tables,
		Triggers,
		Types,
		Users,
		Views,
	}
}
