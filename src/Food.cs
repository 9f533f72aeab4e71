/*
 * Each frame checks whether this food is within 0.1 units of the "mouse_pos" object. On first
 * contact it feeds through FoodManager, removes itself from FoodManager's list and destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

public class Food : MonoBehaviour {
    private float speed = 0.1f;//スピードの変数
    private float distance;//距離の変数
    private GameObject mousePosObj;

    /// <summary>
    /// Set on contact so that frames before destruction skip the check and can't feed twice.
    /// </summary>
    private bool isStartDestroy;

    void Start () {
        mousePosObj = GameObject.Find("mouse_pos");
        //距離を決める。　
        distance = 0.1f;
    }
    void Update () {

        // 削除済みならplayerとの当たり判定を行わない
        if (this.isStartDestroy) {
            return;
        }

        //プレイヤーと子供の距離が、distance以下になったとき子の処理を行う 
        if (Vector2.Distance (transform.position, mousePosObj.transform.position) < distance) {
            FindObjectOfType<FoodManager>().EatFood();
            FindObjectOfType<FoodManager>().MinusCurrentFood(this.gameObject);
            StartCoroutine(this.DelayDestroy());


        }
    }

    private IEnumerator DelayDestroy() {
        isStartDestroy = true;
        Destroy(this.gameObject);//オブジェクト破壊

        yield return null;
    }


}
