/*
 * XML counterpart where Write builds and returns a node instead of taking a writer.
 */
namespace Grand
{
	public interface IXmlFileObject
	{
		XmlWriteNode Write();

		void Read(XmlReadNode f);
	}
}
