using UnityEngine;

/// <summary>
/// Kullanıcının dokunabileceği tüm objelerin üzerine eklenen clickin
/// üzerine tıklanınca OnMouseUp fonksiyonu çağrılır
/// kullanılan objelerin 
/// </summary>
public class PlayerClick : MonoBehaviour {
    private void OnMouseUp()
    {
        if (CameraMove.CAMERA_MOVED == true)
            return;

        BOX.Main.instance.GetLevelSelect().PlayerClicked();
    }
}
