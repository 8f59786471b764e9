/*
 * Stand-in for the native anti-cheat library eac_server, which these machines lack. It exports
 * the entry points that NativeModule.cs and NativeCerberus.cs reach, refuses to initialize with an
 * empty server name, keeps each instance's users and queued status updates, takes its verdicts
 * from the list file named by EAC_SERVER_BANS (lines "GUID STATUS EXPIRES_MS MESSAGE..."), and
 * reports every call through the log callback.
 */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { LogError = 1, LogWarning, LogInfo, LogDebug };
enum { UserDisconnected = 0, UserAuthenticated = 2 };

typedef void (*LogCallback)(uint32_t level, const char *message);

/* Mirrors NativeModule.EAC_USERUPDATE field by field. */
typedef struct
{
	uint32_t SizeOfToken;
	uint8_t Token[1024];
	char PlayerGUID[256];
	char OwnerGUID[256];
	int32_t Status;
	char Message[256];
	int64_t TimeBanExpires;
} UserUpdate;

typedef struct Node
{
	UserUpdate update;
	struct Node *next;
} Node;

struct GameServer;

typedef struct
{
	struct GameServer *owner;
} Cerberus;

typedef struct GameServer
{
	char name[256];
	uint32_t registerTimeout;
	LogCallback callback;
	uint32_t logLevel;
	Cerberus cerberus;
	Node *users;
	Node *queueHead, *queueTail;
} GameServer;

static const char *text(const char *s)
{
	return s ? s : "";
}

static void say(GameServer *server, uint32_t level, const char *format, ...)
{
	char message[1024];
	va_list args;
	if (!server || !server->callback || level > server->logLevel)
		return;
	va_start(args, format);
	vsnprintf(message, sizeof message, format, args);
	va_end(args);
	server->callback(level, message);
}

static void fill(UserUpdate *update, const uint8_t *token, uint32_t size, const char *guid, const char *owner)
{
	memset(update, 0, sizeof *update);
	update->SizeOfToken = size > sizeof update->Token ? sizeof update->Token : size;
	if (token)
		memcpy(update->Token, token, update->SizeOfToken);
	snprintf(update->PlayerGUID, sizeof update->PlayerGUID, "%s", text(guid));
	snprintf(update->OwnerGUID, sizeof update->OwnerGUID, "%s", text(owner));
}

static void enqueue(GameServer *server, const UserUpdate *update)
{
	Node *node = calloc(1, sizeof *node);
	node->update = *update;
	if (server->queueTail)
		server->queueTail->next = node;
	else
		server->queueHead = node;
	server->queueTail = node;
}

static void freeAll(Node *node)
{
	while (node)
	{
		Node *next = node->next;
		free(node);
		node = next;
	}
}

/* Sets the status, expiry and message that the ban list gives the update's GUID, if any. */
static void judge(UserUpdate *update)
{
	const char *path = getenv("EAC_SERVER_BANS");
	FILE *file = path ? fopen(path, "r") : NULL;
	char line[1024], guid[256];
	int status, start;
	long long expires;
	update->Status = UserAuthenticated;
	if (!file)
		return;
	while (fgets(line, sizeof line, file))
	{
		line[strcspn(line, "\r\n")] = '\0';
		if (sscanf(line, "%255s %d %lld %n", guid, &status, &expires, &start) == 3 && strcmp(guid, update->PlayerGUID) == 0)
		{
			update->Status = status;
			update->TimeBanExpires = expires;
			snprintf(update->Message, sizeof update->Message, "%s", line + start);
			break;
		}
	}
	fclose(file);
}

void *CreateGameServer(const char *version)
{
	GameServer *server;
	if (strcmp(text(version), "GameServerInterfaceV004") != 0)
		return NULL;
	server = calloc(1, sizeof *server);
	server->cerberus.owner = server;
	return server;
}

int GameServer_Initialize(GameServer *server, uint32_t registerTimeout, const char *serverName)
{
	snprintf(server->name, sizeof server->name, "%s", text(serverName));
	server->registerTimeout = registerTimeout;
	return server->name[0] != '\0';
}

void GameServer_SetLogCallback(GameServer *server, LogCallback callback, uint32_t level)
{
	server->callback = callback;
	server->logLevel = level;
	say(server, LogInfo, "Initialized server '%s' with a register timeout of %u s", server->name, server->registerTimeout);
}

void GameServer_SetEACServer(GameServer *server, const char *name)
{
	say(server, LogInfo, "GameServer_SetEACServer %s", text(name));
}

void GameServer_RegisterUser(GameServer *server, const uint8_t *token, uint32_t size, const char *guid, const char *owner, const char *name, uint32_t flags)
{
	Node *user = calloc(1, sizeof *user);
	fill(&user->update, token, size, guid, owner);
	user->next = server->users;
	server->users = user;
	say(server, LogDebug, "Registered user %s named '%s' with flags %u", text(guid), text(name), flags);
	judge(&user->update);
	enqueue(server, &user->update);
}

void GameServer_UnregisterUser(GameServer *server, const uint8_t *token, uint32_t size)
{
	UserUpdate key;
	Node **link = &server->users;
	fill(&key, token, size, NULL, NULL);
	while (*link && ((*link)->update.SizeOfToken != key.SizeOfToken || memcmp((*link)->update.Token, key.Token, key.SizeOfToken) != 0))
		link = &(*link)->next;
	if (!*link)
	{
		say(server, LogWarning, "GameServer_UnregisterUser: no user has this token");
		return;
	}
	Node *user = *link;
	*link = user->next;
	fill(&key, user->update.Token, user->update.SizeOfToken, user->update.PlayerGUID, user->update.OwnerGUID);
	key.Status = UserDisconnected;
	say(server, LogDebug, "Unregistered user %s", key.PlayerGUID);
	enqueue(server, &key);
	free(user);
}

int GameServer_GetNextUserUpdate(GameServer *server, UserUpdate *update)
{
	Node *node = server->queueHead;
	if (!node)
		return 0;
	*update = node->update;
	server->queueHead = node->next;
	if (!server->queueHead)
		server->queueTail = NULL;
	free(node);
	return 1;
}

void GameServer_Destroy(GameServer *server)
{
	freeAll(server->users);
	freeAll(server->queueHead);
	free(server);
}

Cerberus *GameServer_Cerberus(GameServer *server)
{
	return &server->cerberus;
}

void Cerberus_SetEACServer(Cerberus *cerberus, const char *name)
{
	say(cerberus->owner, LogInfo, "Cerberus_SetEACServer %s", text(name));
}

void Cerberus_LogPlayerReport(Cerberus *cerberus, const char *reported, const char *reporting, uint32_t category, const char *description)
{
	say(cerberus->owner, LogInfo, "Cerberus_LogPlayerReport %s %s %u %s", text(reported), text(reporting), category, text(description));
}

void Cerberus_LogPlayerDespawn(Cerberus *cerberus, const char *guid)
{
	say(cerberus->owner, LogInfo, "Cerberus_LogPlayerDespawn %s", text(guid));
}

void Cerberus_LogPlayerTakeDamage(Cerberus *cerberus, const char *victim, float vx, float vy, float vz, float vax, float vay, float vaz,
	const char *attacker, float ax, float ay, float az, float aax, float aay, float aaz, uint32_t weapon, uint32_t bone, uint32_t flags)
{
	say(cerberus->owner, LogInfo, "Cerberus_LogPlayerTakeDamage %s %g %g %g %g %g %g %s %g %g %g %g %g %g %u %u %u",
		text(victim), vx, vy, vz, vax, vay, vaz, text(attacker), ax, ay, az, aax, aay, aaz, weapon, bone, flags);
}

void Cerberus_LogPlayerUseWeapon(Cerberus *cerberus, const char *guid, float x, float y, float z, float ax, float ay, float az, uint32_t weapon)
{
	say(cerberus->owner, LogInfo, "Cerberus_LogPlayerUseWeapon %s %g %g %g %g %g %g %u", text(guid), x, y, z, ax, ay, az, weapon);
}

void Cerberus_LogPlayerTick(Cerberus *cerberus, const char *guid, float x, float y, float z, float ax, float ay, float az, uint32_t flags)
{
	say(cerberus->owner, LogInfo, "Cerberus_LogPlayerTick %s %g %g %g %g %g %g %u", text(guid), x, y, z, ax, ay, az, flags);
}

void Cerberus_LogGameRoundStart(Cerberus *cerberus, const char *mapName)
{
	say(cerberus->owner, LogInfo, "Cerberus_LogGameRoundStart %s", text(mapName));
}
