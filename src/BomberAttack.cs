/*
 * Runs a bomber's attacks. Within 40 units of AttPos it drops a bomb there, if still alive, then
 * flies 100 units ahead on the level plane to regroup. Within 25 units of that point it calls
 * BomberSearch.RefreshScriptsTarPos. Regrouping is false while attacking, true while regrouping,
 * and null once out of bombs. At that point it heads 200 units out, leaves AllEnemy, clears the
 * DefenderSearch targets pointing at it, and is destroyed on arrival.
 */
using System.Collections;using UnityEngine;public class BomberAttack:MonoBehaviour{
public Transform AttPos;
public Transform StartBomb;
public GameObject Bomb;
public int BombCount;
private GameObject Reg;
public BeeFlyBomber BeeFlyBomber;
public bool? Regrouping=false;
public BomberSearch BomberSearch;
public HP HP;
void Update()
{if(AttPos!=null)
{bomberAttack();}
}public void bomberAttack()
{if(Vector3.Distance(transform.position,AttPos.position)<40)
{
if(Regrouping==false)
{
if(HP.hp>0)	
{GameObject NewBomb=Instantiate(Bomb,StartBomb.position,StartBomb.rotation,Main.Ins.ShotFolder.transform);
Bomb BombScr=NewBomb.GetComponent<Bomb>();
BombScr.TargetAttack=AttPos.position;BombCount--;}
if(BombCount>0)
{if(Reg!=null){Destroy(Reg);}
// Reg is a bare waypoint object. The old one is destroyed first, so each bomber keeps at most one.
Reg=new GameObject();
Reg.transform.position=transform.position+ Vector3.ProjectOnPlane(transform.forward,Vector3.up).normalized*100;
BeeFlyBomber.TarPos=Reg.transform.position;
AttPos=Reg.transform;
Regrouping=true;
}else{if(Reg!=null){Destroy(Reg);}
Reg=new GameObject();
Reg.transform.position=transform.position+ Vector3.ProjectOnPlane(transform.forward,Vector3.up).normalized*200;
BeeFlyBomber.TarPos=Reg.transform.position;
AttPos=Reg.transform;
Regrouping=null;
Waves.Wav.AllEnemy.Remove(GetComponent<HP>());
foreach(HP hp in Waves.Wav.AllWarBee)
{if(hp.GetComponent<DefenderSearch>().TarPos==GetComponent<HP>())
{hp.GetComponent<DefenderSearch>().TarPos=null;}
}}
}}if(Vector3.Distance(transform.position,AttPos.position)<25)
{
if(Regrouping==true)
{BomberSearch.RefreshScriptsTarPos();
Regrouping=false;}
}
if(Vector3.Distance(transform.position,AttPos.position)<25 && Regrouping==null)
{Destroy(Reg);
Destroy(gameObject);}
}
}
