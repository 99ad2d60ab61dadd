/*
 * Wraps three kinds of tradeable goods (resource types, bot specializations and techs) as Product
 * subclasses that answer icon, name, value and merchant category from the wrapped object. Each
 * serializes only the wrapped object's class name and resolves it back through the matching
 * TypeList on load, and getId returns that same name. instantiate delivers a bought amount into
 * the world: resources are spawned or added to the inmaterial pool, bots are created, techs are
 * acquired. A comparer orders resource types by type index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	public class ProductResource : Product
	{
		public ProductResource(ResourceType resourceType) 
		{
			mResourceType = resourceType;
		}

		public ProductResource() {}

		/// <summary>
		/// Inmaterial resources are credited to the pool in one call for the whole amount; material
		/// ones create amount separate objects, each at position plus a rounded random flat offset
		/// scaled by 1.2, then dropped in the idle state.
		/// </summary>
		public override void instantiate(Vector3 position, int amount)
		{
			if(mResourceType.isInmaterial())
			{
				// Inmaterial resources are not spawned as game objects.
				Resource.addInmaterialResource(new ResourceAmount(mResourceType, amount));
			}
			else
			{
				for(int i = 0; i < amount; ++i)
				{
					Resource resource = Resource.create(mResourceType, position + MathUtil.Rounded(MathUtil.randFlatVector(2.0f)) * 1.2f, Location.Exterior);
					resource.drop(Resource.State.Idle);
				}
			}
		}

		/// <summary>
		/// Only inmaterial resources can be removed this way; for material ones nothing is touched
		/// and false is returned.
		/// </summary>
		public override bool deinstantiateInmaterial(int amount)
		{
			if(mResourceType.isInmaterial())
			{
				Resource.removeInmaterialResource(new ResourceAmount(mResourceType, amount));
				return true;
			}

			return false;
		}

		public override Texture2D getIcon()
		{
			return mResourceType.getIcon();
		}

		public override string getName()
		{
			return mResourceType.getName();
		}

		public override int getValue()
		{
			return mResourceType.getValue();
		}

		public override MerchantCategory getMerchantCategory()
		{
			return mResourceType.getMerchantCategory();
		}

		/// <summary>
		/// Saves the class name of the resource type, so the node resolves only while a type with
		/// that class name exists in ResourceTypeList.
		/// </summary>
		public override void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name, GetType().Name);
			Serialization.serializeString(node, "resource-type", mResourceType.GetType().Name);
		}

		public override void deserialize(XmlNode node)
		{
			// The lookup uses the name written by serialize under the "resource-type" child.
			mResourceType = TypeList<ResourceType, ResourceTypeList>.find(Serialization.deserializeString(node["resource-type"]));
		}

		/// <summary>
		/// Note the argument order: markForTrading takes the type first, unmarkForTrading takes the
		/// trader id first.
		/// </summary>
		public override bool markForTrading(int traderId)
		{
			return Resource.markForTrading(mResourceType, traderId);
		}

		public override void unmarkForTrading(int traderId)
		{
			Resource.unmarkForTrading(traderId, mResourceType);
		}
		
		public ResourceType getResourceType()
		{
			return mResourceType;
		}

		public override string getId()
		{
			return mResourceType.GetType().Name;
		}

		/// <summary>
		/// Inmaterial resources take no cargo space; each material unit takes one.
		/// </summary>
		public override int getCargoSpace()
		{
			if(mResourceType.isInmaterial())
			{
				return 0;
			}
			else
			{
				return 1;
			}
		}

		private ResourceType mResourceType;
	};

	public class ProductBot : Product
	{
		public ProductBot(Specialization specialization)
		{
			mBotSpecialization = specialization;
		}

		public ProductBot() {}

		public override void instantiate(Vector3 position, int amount)
		{
			for(int i = 0; i < amount; ++i)
			{
				// Every bot is created at the same position, with no per-unit offset as resources
				// get.
				Character.create(mBotSpecialization, position, Location.Exterior);
			}
		}

		public override Texture2D getIcon()
		{
			return mBotSpecialization.getIcon();
		}
		
		public override string getName()
		{
			// Specialization names are asked for with gender Unknown, since a bot product has no
			// gender.
			return mBotSpecialization.getName(Human.Gender.Unknown);
		}
		
		public override int getValue()
		{
			return mBotSpecialization.getValue();
		}
		
		public override MerchantCategory getMerchantCategory()
		{
			// Bots are always filed under Electronics, whatever their specialization.
			return MerchantCategory.Electronics;
		}
		
		public override void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name, GetType().Name);
			Serialization.serializeString(node, "bot-type", mBotSpecialization.GetType().Name);
		}
		
		public override void deserialize(XmlNode node)
		{
			mBotSpecialization = TypeList<Specialization, SpecializationList>.find(Serialization.deserializeString(node["bot-type"]));
		}

		public override string getId()
		{
			return mBotSpecialization.GetType().Name;
		}

		public override int getCargoSpace()
		{
			return 1;
		}

		private Specialization mBotSpecialization;
	};

	public class ProductTech : Product
	{
		public ProductTech(Tech tech)
		{
			mTech = tech;
		}

		public ProductTech() {}

		/// <summary>
		/// Position and amount are ignored: the tech is acquired once per call.
		/// </summary>
		public override void instantiate(Vector3 position, int amount)
		{
			// Acquire the tech.
			Singleton<TechManager>.getInstance().acquire(mTech);
		}
		
		public override Texture2D getIcon()
		{
			return mTech.getIcon();
		}
		
		public override string getName()
		{
			return mTech.getName();
		}
		
		public override int getValue()
		{
			return mTech.getValue();
		}
		
		public override MerchantCategory getMerchantCategory()
		{
			return mTech.getMerchantCategory();
		}
		
		public override void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name, GetType().Name);
			Serialization.serializeString(node, "tech", mTech.GetType().Name);
		}
		
		public override void deserialize(XmlNode node)
		{
			mTech = TypeList<Tech, TechList>.find(Serialization.deserializeString(node["tech"]));
		}

		public override string getId()
		{
			return mTech.GetType().Name;
		}

		private Tech mTech;
	};

	/// A comparer that sorts resource types by their type index.
	public class ResourceTypeComparer : IComparer<ResourceType>
	{
		/// <summary>
		/// Negative when x has the lower index, e.g. indices 3 and 5 give -2, so sorting puts lower
		/// indices first.
		/// </summary>
		public int Compare(ResourceType x, ResourceType y)
		{
			return x.getTypeIndex() - y.getTypeIndex();
		}
	}
}
