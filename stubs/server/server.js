// Stand-in for the members site: answers ajax/app/api.php (browse, friends, messages and
// messages_room) from data.json, serves one blank PNG for every photo, and relays the video
// call's socket.io signalling. Listens on 127.0.0.1, port from PORT (default 8080).
const http = require('http');
const path = require('path');
const url = require('url');

const data = require(path.join(__dirname, 'data.json'));
const blankPng = Buffer.from('iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC', 'base64');

const member = (uid) => data.members.find((m) => m.uid === uid);
const photo = (m, host) => (m.photo_type === '1' ? `http://${host}/i/nophoto.png` : `http://${host}/photos/${m.uid}.png`);
const profile = (m, host) => ({ first_name: m.first_name, photo_type: m.photo_type, photo: photo(m, host) });
const page = (list, q) => {
  const perPage = Number(q.per_page || 20);
  const start = Number(q.page || 0) * perPage;
  return list.slice(start, start + perPage);
};
const lastMessage = (room) => room.messages[room.messages.length - 1];

function api(q, host) {
  const me = member(q.uid);
  if (!me || me.key !== q.key || me.pass !== q.pass) return { error: 'wrong uid, key or pass' };
  switch (q.part) {
    case 'browse':
      return { data: page(data.members.filter((m) => m !== me), q).map((m) => profile(m, host)) };
    case 'friends': {
      const friends = data.friends.filter((f) => f.includes(me.uid)).map((f) => member(f[0] === me.uid ? f[1] : f[0]));
      return { data: page(friends, q).map((m) => profile(m, host)) };
    }
    case 'messages': {
      const rooms = data.rooms.filter((r) => r.members.includes(me.uid))
        .sort((a, b) => lastMessage(b).time.localeCompare(lastMessage(a).time));
      return {
        data: rooms.map((r) => {
          const members = r.members.map(member);
          return {
            room: r.room,
            room_type: r.room_type,
            mes: lastMessage(r).mes,
            mes_time_text: lastMessage(r).time,
            aantal_new: r.messages.length - (r.read[me.uid] || 0),
            name: members.map((m) => m.first_name),
            photo: members.map((m) => photo(m, host)),
            profile_to_show_uid: members.map((m) => m.uid),
          };
        }),
      };
    }
    case 'messages_room': {
      const room = data.rooms.find((r) => r.room === q.rid);
      if (!room || !room.members.includes(me.uid)) return { error: 'no such room' };
      room.read[me.uid] = room.messages.length;
      // A message of a former member (not in members) comes without a photo.
      return { data: room.messages.map((m) => ({ mes: m.mes, photo: member(m.uid) && photo(member(m.uid), host) })) };
    }
    default:
      return { error: 'unknown part' };
  }
}

const server = http.createServer((req, res) => {
  const { pathname, query } = url.parse(req.url, true);
  if (pathname === '/ajax/app/api.php') {
    res.writeHead(200, { 'Content-Type': 'application/json' });
    res.end(JSON.stringify(api(query, req.headers.host)));
  } else if (pathname === '/i/nophoto.png' || pathname.startsWith('/photos/')) {
    res.writeHead(200, { 'Content-Type': 'image/png' });
    res.end(blankPng);
  } else {
    res.writeHead(404);
    res.end();
  }
});

// The video call's signalling: a member joins a room under its own id, and offers, answers and
// ICE candidates go on to the member whose id is in "to".
const io = require('socket.io')(server, { path: '/web_socket_video_android_group' });
const clients = {};
io.on('connection', (socket) => {
  socket.on('subscribe', (msg) => {
    socket.join(msg.room);
    clients[msg.socketId] = socket;
    socket.to(msg.room).emit('new user', { socketId: msg.socketId });
  });
  ['newUserStart', 'sdp', 'ice candidates'].forEach((event) => socket.on(event, (msg) => {
    console.log(`${event} ${msg.description ? msg.description.type + ' ' : ''}${msg.sender} -> ${msg.to}`);
    if (clients[msg.to]) clients[msg.to].emit(event, msg);
  }));
  socket.on('chat', (msg) => socket.to(msg.room).emit('chat', msg));
});

server.listen(Number(process.env.PORT || 8080), '127.0.0.1', () => {
  console.log(`site stand-in on http://127.0.0.1:${server.address().port}/`);
});
