using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows this readable's title and description on the canvas while C is held inside its trigger.
/// </summary>
public class ReadInterActionInfo : MonoBehaviour // Redgate die objelerin okunabilirlik deeri atanm scripti

{
    public Canvas infoCanvas; // nesne veya tabelaya ait utunc kutusu
    public TextMeshProUGUI titleText; // Canvasdaki  texti
    public TextMeshProUGUI descriptionText; // Canvasdaki acklama texti

    private IReadableInfo currentInfo; // Okunabilir nesnenin anlk bilgileri
    private bool isNearSomething = false; // Oyuncunun yaknnda readable bir nesne var m



    void Start()
    {
        // Oyunun balangcnda Canvas kapal olacak
        infoCanvas.gameObject.SetActive(false);

    }


    void Update()
    {

        // GetKey, not GetKeyDown, so the text is refreshed every frame while C is held.
        if (isNearSomething && Input.GetKey(KeyCode.C)) // Trigger arlan eyi alr ve C bastndir konsola yazar
        {
            // Trigger alan ile karlat zaman C bastnda bilgi gsterilir

            ShowInfo();
        }


        else if (!Input.GetKey(KeyCode.C)) // C brakldnda Canvas kapanacak
        {

            // Releasing C always hides the canvas. Holding C away from readables neither shows nor
            // hides it.
            HideInfo();
        }

    }

    private void ShowInfo()
    {
        // nteraksiyonun gereklemesi iin yaknlk IReadableInterface durumu kontrol edilir
        if (currentInfo != null)
        {
            // Bilgiyi al ve cvas gter ( Texte yukardaki Screen olunmal )
            titleText.text = currentInfo.GetTitle();
            descriptionText.text = currentInfo.GetDescription();

            // Canvas Gr
            infoCanvas.gameObject.SetActive(true);
        }
        
    }

    private void HideInfo()
    {
        // Curosr eyalardan uzaklanr veya c brakldnda Canvas kapan hale gelir
        infoCanvas.gameObject.SetActive(false);

    }

    private void OnTriggerEnter(Collider other) // Browner girdii ve oktunabilir klnm nesneleri arlata tespit eder
    {
        // ReadableInfo scriptini kontrol edilir
        IReadableInfo info = other.GetComponent<IReadableInfo>(); // Nesnenin ieriindeki Gettitel ve Getdescription atanmlarn readerinteraxctiondaki ile eitleme edicek

        if (info != null)
        {
            // Readable info eklenmier ise isNearSmethingi true atayacak

            currentInfo = info;
            isNearSomething = true;
            Debug.Log("ontrigger enter work");
        }
    }



    private void OnTriggerExit(Collider other) // Redable varl arald sonra atama interactionu durdurma
    {
        // One readable is tracked at a time, so exiting any readable clears the state.
        if (other.GetComponent<IReadableInfo>() != null)
        {
            // arptk ise trigger disinden uzaklatan nesneyi ilemez

            isNearSomething = false;
            HideInfo();  // Info gizlenecek
            currentInfo = null;   // Bilgi temizlenecek

        }

    }
}
