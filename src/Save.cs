/*
 * InitData fills the static SeriData tables with a new game's defaults and keeps its own copy of
 * the car list. Nothing is written to disk here, so the caller has to save afterward through
 * DataManager. Both car lists are appended to, so a second call leaves twelve entries in each,
 * while the keyed tables and the task flags are simply reassigned. Car ids 0 to 5 and weapon slots
 * 0 to 4 are the indices used throughout the game.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the default save: six cars, their upgrade levels, weapons, weapon stats and tasks. The
/// same car table is added to both cars and SeriData.cars, so a change has to be made in both.
/// </summary>
public class Save
{
    /// <summary>
    /// Instance copy of the default cars, filled only by InitData and kept apart from the static
    /// SeriData.cars that gets serialized.
    /// </summary>
    public List<Car> cars = new List<Car>();
    
    //初始化辆汽车数据
    public void InitData()
    {
        // Car 0 costs nothing to unlock and is the only car marked in use below. PlayerInfoUI
        // reads speedBase plus the saved speedLevel as top speed, so 150 is this car's top speed
        // before upgrades.
        cars.Add(new Car()
        {
            //id
            id = 0,
            //耐久
            hp = 15,
            //速度
            speed = 200,
            //加速度
            aSpeed = 70,
            //重量
            weight = 1200,
            //操控性
            contro = 40,
            //耐久初始值
            hpBase = 8,
            //速度初始值
            speedBase = 150,
            //加速度度初始值
            aSpeedBase = 50,
            //重量初始值
            weightBase = 800,
            //操控性初始值
            controBase = 20,
            //攻击力
            atk = 1,
            unlockPrice = 0
        });
        // Unlock prices rise with the id: 300, 500, 600, 800 and 1000 for cars 1 to 5.
        cars.Add(new Car()
        {
            id = 1,
            hp = 23,
            speed = 270,
            aSpeed = 100,
            weight = 1500,
            contro = 45,
            hpBase = 15,
            speedBase = 210,
            aSpeedBase = 80,
            weightBase = 1000,
            controBase = 20,
            atk = 1,
            unlockPrice = 300
        });
        cars.Add(new Car()
        {
            id = 2,
            hp = 25,
            speed = 230,
            aSpeed = 85,
            weight = 2300,
            contro = 40,
            hpBase = 18,
            speedBase = 180,
            aSpeedBase = 65,
            weightBase = 1500,
            controBase = 20,
            atk = 2,
            unlockPrice = 500
        });
        cars.Add(new Car()
        {
            id = 3,
            hp = 27,
            speed = 280,
            aSpeed = 110,
            weight = 2000,
            contro = 45,
            hpBase = 20,
            speedBase = 230,
            aSpeedBase = 85,
            weightBase = 1300,
            controBase = 20,
            atk = 2,
            unlockPrice = 600
        });
        // Car 4 is the heaviest, with 5000 weight and 4000 base weight, and has the highest hp at
        // 50.
        cars.Add(new Car()
        {
            id = 4,
            hp = 50,
            speed = 260,
            aSpeed = 100,
            weight = 5000,
            contro = 45,
            hpBase = 30,
            speedBase = 200,
            aSpeedBase = 80,
            weightBase = 4000,
            controBase = 20,
            atk = 2,
            unlockPrice = 800
        });
        // Car 5 has the largest speed and acceleration values and the highest atk, 3.
        cars.Add(new Car()
        {
            id = 5,
            hp = 35,
            speed = 300,
            aSpeed = 130,
            weight = 2500,
            contro = 50,
            hpBase = 25,
            speedBase = 250,
            aSpeedBase = 100,
            weightBase = 1800,
            controBase = 20,
            atk = 3,
            unlockPrice = 1000
        });

        // These are the same six entries again, for the list that gets saved. PlayerInfoUI looks
        // cars up by position in this list, so the order has to stay 0 to 5.
        SeriData.cars.Add(new Car()
        {
            id = 0,
            hp = 15,
            speed = 200,
            aSpeed = 70,
            weight = 1200,
            contro = 40,
            hpBase = 8,
            speedBase = 150,
            aSpeedBase = 50,
            weightBase = 800,
            controBase = 20,
            atk = 1,
            unlockPrice = 0
        });
        SeriData.cars.Add(new Car()
        {
            id = 1,
            hp = 23,
            speed = 270,
            aSpeed = 100,
            weight = 1500,
            contro = 45,
            hpBase = 15,
            speedBase = 210,
            aSpeedBase = 80,
            weightBase = 1000,
            controBase = 20,
            atk = 1,
            unlockPrice = 300
        });
        SeriData.cars.Add(new Car()
        {
            id = 2,
            hp = 25,
            speed = 230,
            aSpeed = 85,
            weight = 2300,
            contro = 40,
            hpBase = 18,
            speedBase = 180,
            aSpeedBase = 65,
            weightBase = 1500,
            controBase = 20,
            atk = 2,
            unlockPrice = 500
        });
        SeriData.cars.Add(new Car()
        {
            id = 3,
            hp = 27,
            speed = 280,
            aSpeed = 110,
            weight = 2000,
            contro = 45,
            hpBase = 20,
            speedBase = 230,
            aSpeedBase = 85,
            weightBase = 1300,
            controBase = 20,
            atk = 2,
            unlockPrice = 600
        });
        SeriData.cars.Add(new Car()
        {
            id = 4,
            hp = 50,
            speed = 260,
            aSpeed = 100,
            weight = 5000,
            contro = 45,
            hpBase = 30,
            speedBase = 200,
            aSpeedBase = 80,
            weightBase = 4000,
            controBase = 20,
            atk = 2,
            unlockPrice = 800
        });
        SeriData.cars.Add(new Car()
        {
            id = 5,
            hp = 35,
            speed = 300,
            aSpeed = 130,
            weight = 2500,
            contro = 50,
            hpBase = 25,
            speedBase = 250,
            aSpeedBase = 100,
            weightBase = 1800,
            controBase = 20,
            atk = 3,
            unlockPrice = 1000
        });
        //初始化汽车等级
        //初始化各个汽车的属性等级
        for (int i = 0; i < 6; i++)
        {
            // Every car starts with all five upgrade levels at 0. The key is the car id as a
            // string because the saved tables are looked up by string keys.
            SeriData.keyValuePairs[i.ToString()] = new CarLevel()
            {
                hpLevel = 0,
                speedLevel = 0,
                aSpeedLevel = 0,
                weihtLevel = 0,
                controLevel = 0
            };
        }

        //初始化选中的汽车
        SeriData.isUse["0"] = true;
        // Only car 0 starts in use; the other five stay false here.
        SeriData.isUse["1"] = false;
        SeriData.isUse["2"] = false;
        SeriData.isUse["3"] = false;
        SeriData.isUse["4"] = false;
        SeriData.isUse["5"] = false;

        //初始化每辆车的武器
        for (int i = 0; i < 6; i++)
        {
            // Each car gets its own Weapon record with no slots owned; the slot prices come from
            // Weapon's field defaults.
            SeriData.isWeapon[i.ToString()] = new Weapon()
            {
                weapon0 = false,
                weapon1 = false,
                weapon2 = false,
                weapon3 = false,
                weapon4 = false
            };
            // -1 means no weapon is equipped, and PlayerInfoUI.SelectWeapon then keeps every
            // weapon model hidden.
            SeriData.sureWeaponId[i.ToString()] = -1;
        }

        //初始化武器属性
        SeriData.weaponPro["0"] = new WeaponProperty()
        {
            atk = 0,
            hp = 10,
            defense = 0
        };
        // Slot 0 above adds only 10 hp and slot 1 adds only 1 atk. The table is keyed by slot, not
        // by car, so every car's slot shares these numbers.
        SeriData.weaponPro["1"] = new WeaponProperty()
        {
            atk = 1,
            hp = 0,
            defense = 0
        };
        SeriData.weaponPro["2"] = new WeaponProperty()
        {
            atk = 0,
            hp = 5,
            defense = 10
        };
        SeriData.weaponPro["3"] = new WeaponProperty()
        {
            atk = 0,
            hp = 0,
            defense = 20
        };
        // Slot 4 gives 2 atk and 20 defense at the cost of 5 hp, so negative values are allowed.
        SeriData.weaponPro["4"] = new WeaponProperty()
        {
            atk = 2,
            hp = -5,
            defense = 20
        };

        // Sets all 14 flags, indices 0 to 13, which is exactly the length of SeriData.isTask; a
        // higher bound would throw IndexOutOfRangeException.
        for (int i = 0; i <= 13; i++)
        {
            SeriData.isTask[i] = false;
        }
    }
}
