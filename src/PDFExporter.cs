/*
 * Captures the main camera's view at a raised quality level, uploads it as a PNG, and passes the
 * server's reply along with the PDFContents XML to a GeneratePDF function on the hosting web page.
 * ExportPDF stores the current level in oldLevel and starts the render. GotRender restores that
 * level and starts UploadImage.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using Lanneza;

public class PDFExporter : MonoBehaviour {

	[SerializeField]
	bool saveToDisk = false;

	public static PDFExporter Instance;

	[SerializeField]
	int texWidth;

	[SerializeField]
	Camera cam;
	Camera camLeft;

	int oldLevel;

	public XmlDocument PDFContents = new XmlDocument();

	void Awake()
	{
		Instance = this;
	}

	public void SetPDFContents()
	{
	}

	[ContextMenu("GeneratePDF")]
	public void ExportPDF()
	{
		oldLevel = QualitySettings.GetQualityLevel();

		// Index names.Length - 1 is the last defined quality level; false skips expensive changes.
		QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1, false);

		texWidth = Screen.width;

		cam = Camera.main;

		// Keeps the screen's aspect ratio: at 1280x720, 720 / 1280 * 1280 gives 720.
		int height = Mathf.RoundToInt((float)Screen.height / Screen.width * texWidth);

		RenderRenderTexture renderTexture = RenderRenderTexture.NewRenderTexture(cam, texWidth, height);
		renderTexture.Render(GotRender);
	}

	void GotRender(Texture2D renderTexture)
	{
		QualitySettings.SetQualityLevel(oldLevel);

		StartCoroutine( UploadImage(renderTexture) );
	}

	IEnumerator UploadImage(Texture2D renderTexture)
	{
		byte[] bytes = renderTexture.EncodeToPNG();

		// Create a Web Form
		WWWForm postForm = new WWWForm();
		postForm.AddBinaryData("render", bytes, "BakedRender.png");

		// Upload to the server
		WWW www = new WWW("http://configurator-test.example/demo/pdf/upload.php", postForm);
		yield return www;

		Debug.Log("Got back file: " + www.text);

		Application.ExternalCall("GeneratePDF", this.PDFContents.OuterXml, www.text);
	}

	/// <summary>
	/// Sets text only when value is non-null, and returns the element so further children can nest
	/// under it.
	/// </summary>
	public XmlElement AddChild(XmlDocument doc, XmlElement parent, string name, string value = null)
	{
		XmlElement element = doc.CreateElement(name);

		if (value != null)
			element.InnerText = value;

		parent.AppendChild(element);
		return element;
	}

	void SaveTextureToFile(Texture2D texture)
	{
		DebugObj.material.mainTexture = texture;
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.P))
		{
			ExportPDF();
		}
	}

	public Renderer DebugObj;
}
